/*
 * Pairs an EventArgs with any object so both travel as one value; neither is checked for null.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Models.Parameter
{
    public class ObjectEventParameter
    {
        public EventArgs EventArgs { get; set; }

        public Object Param { get; set; }

        public ObjectEventParameter(EventArgs eventArgs, Object param)
        {
            EventArgs = eventArgs;
            Param = param;
        }
    }
}
