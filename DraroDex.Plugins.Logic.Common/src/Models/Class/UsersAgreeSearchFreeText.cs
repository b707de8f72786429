/*
 * Serializable wrapper for a list of UserAgree entries. The list stays null until it is assigned.
 */
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    [Serializable]
    public class UsersAgreeSearchFreeText
    {
        public List<UserAgree> UserAgreeItems { get; set; }
        public UsersAgreeSearchFreeText()
        {

        }
    }
}
