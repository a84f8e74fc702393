/*
 * Tallies migration results for each category. The constructor creates one CategorySummary for
 * each of the four categories and stamps each with its matching CategoryType. As a result no field
 * starts null, and each summary knows which category it counts.
 */
using System;

namespace PrinoVex.Web.CustomerManagement.Client.Models
{
    public class MigrationSummary
    {
        public CategorySummary Email;
        public CategorySummary Calendar;
        public CategorySummary Contact;
        public CategorySummary Document;

        public MigrationSummary()
        {
            Email = new CategorySummary() { CategoryType = Enums.CategoryType.Email };
            Calendar = new CategorySummary() { CategoryType = Enums.CategoryType.Calendar };
            Contact = new CategorySummary() { CategoryType = Enums.CategoryType.Contact };
            Document = new CategorySummary() { CategoryType = Enums.CategoryType.Document };
        }
    }
    /// <summary>
    /// Counts start at 0 and dates at DateTime.MinValue until set, and this class does not keep
    /// ProcessedCount plus FailedCount equal to ReadCount.
    /// </summary>
    public class CategorySummary
    {
        public Enums.CategoryType CategoryType { get; set; }
        public long ReadCount { get; set; }
        public long ProcessedCount { get; set; }
        public long FailedCount { get; set; }
        public long TotalItemsProcessedSize { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public DateTime ProcessStartedOn { get; set; }
        public DateTime ProcessCompletedOn { get; set; }

    }
}
