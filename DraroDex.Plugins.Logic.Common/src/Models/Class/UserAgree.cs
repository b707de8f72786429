/*
 * Serializable record that pairs a user name and an SId with a list of Uid strings. Uid starts as
 * null.
 */
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    [Serializable]
    public class UserAgree
    {
        public string UserName { get; set; }
        public string SId { get; set; }
        public List<string> Uid { get; set; }

        public UserAgree()
        {

        }
    }
}
