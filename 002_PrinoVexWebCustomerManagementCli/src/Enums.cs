/*
 * Groups the enumerations used by the client and its models inside one class, so code refers to
 * them as Enums.Environment, Enums.LicenseType and so on. Some enums have explicit numbers and the
 * rest count up from zero, which matters wherever a value travels as a number.
 */
using System;

namespace PrinoVex.Web.CustomerManagement.Client
{
    public class Enums
    {
        public enum Version
        {
            Default,
            v1
        }
        public enum Environment
        {
            Development,
            Staging,
            Production
        }
        /// <summary>
        /// Numbering starts at 1, so a default or unset value of 0 matches no member.
        /// </summary>
        public enum CategoryType
        {
            Document = 1,
            Email = 2,
            Calendar = 3,
            Contact = 4
        }
        public enum DomainType
        {
            Private,
            Public
        }
        public enum LicenseType
        {
            Personal = 1000,
            Business = 1001,
            Enterprise = 1002,
            Quota = 1003
        }
        /// <summary>
        /// LicenseDetails reads and writes this enum by member name, so renaming a member changes
        /// the JSON text it expects.
        /// </summary>
        public enum LicenseCategory
        {
            Machine,
            User,
            Size,
            Team,
            Site
        }
        public enum OrderStatus
        {
            Order_Received = 1,
            License_Sent = 2,
            License_Activated = 3,
            License_Resent = 4,
            License_Reissued = 5,
            Cancelled = 6,
            Refunded = 7
        }
        public enum LicenseEvaluation
        {
            OldCRM,
            NewCRM,
            NewCRM_SkipDomainCheck
        }
        /// <summary>
        /// Values are implicit, from GSuite at 0 to Elasticsearch at 21, so inserting a member
        /// shifts the numbers of every member after it.
        /// </summary>
        public enum MigrationProvider
        {
            GSuite,
            Office365,
            FileSystem,
            ExchangeServer,
            Outlook,
            IMAP,
            LotusNotes,
            CSV,
            MBOX,
            GoogleVault,
            Office365Archive,
            EML,
            DownloadMBOX,
            MSG,
            PDF,
            Users,
            Computer,
            Printer,
            SharedFolders,
            Contact,
            Group,
            Elasticsearch
        }
    }
}
