/*
 * Describes one text message to display, with its alignment, font weight, font size and four
 * padding values.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class Messages
    {
        public String Message { get; set; }
        public Constants.MessageAlignment Alignment { get; set; } = Constants.MessageAlignment.Center;
        public Constants.MessageFontWeight FontWeight { get; set; } = Constants.MessageFontWeight.Normal;
        public int FontSize { get; set; } = 16;
        public int PaddingLeft { get; set; } = 0;
        public int PaddingTop { get; set; } = 0;
        public int PaddingRight { get; set; } = 0;
        public int PaddingBottom { get; set; } = 0;

        /// <summary>
        /// The constructor assigns every property, so the initializers above only repeat its
        /// defaults. For example, new Messages("Saved") yields Center alignment, Normal weight,
        /// size 16 and zero padding on all four sides.
        /// </summary>
        public Messages(String message, Constants.MessageAlignment alignment= Constants.MessageAlignment.Center, Constants.MessageFontWeight fontWeight=Constants.MessageFontWeight.Normal, int fontSize=16, int paddingLeft=0, int paddingTop=0, int paddingRight=0, int paddingBottom=0)
        {
            Message = message;
            Alignment = alignment;
            FontWeight= fontWeight;
            FontSize= fontSize;
            PaddingLeft= paddingLeft;
            PaddingRight= paddingRight;
            PaddingTop= paddingTop;
            PaddingBottom= paddingBottom;
        }
    }
}
