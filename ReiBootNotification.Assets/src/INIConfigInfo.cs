/*
 * Plain data holder with four read-write auto-properties, three integer identifiers and a version
 * string, none of them validated.
 */
using System;

using Peldabex.Util;

namespace ReiBootNotification.Assets
{
    public class INIConfigInfo
    {
        public int SiteID
        {
            get;
            set;
        }

        public int LanguageID
        {
            get;
            set;
        }

        public int ProductID
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null until assigned, while the integer identifiers start at zero.
        /// </summary>
        public string Version
        {
            get;
            set;
        }
    }
}
