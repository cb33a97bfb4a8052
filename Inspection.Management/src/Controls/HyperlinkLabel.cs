/*
 * Builds a label that shows fixed access instructions, made of six spans in order. Black
 * instructional text alternates with two underlined link spans, and the final span holds the
 * literal text "gc.SerialNo". All of this is assembled once in the constructor. Only the colour of
 * the link spans depends on the platform.
 */
using System;
using Xamarin.Forms;

namespace Inspection.Management.Controls
{
    public class HyperlinkLabel : Label
    {
        public HyperlinkLabel()
        {
            string haxColor = "#1867B8";

            // iOS and UWP get the second hex value; every other platform keeps the first.
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.UWP) //windows
                haxColor = "#0683E9";

            // Parsed once and shared by both link spans, so the link colour changes in one place.
            Color textColor = Color.FromHex(haxColor);

            // Spans render in the order listed, and the leading and trailing "\n\n" in the black
            // spans put each link on its own paragraph.
            FormattedString formattedString = new FormattedString()
            {
                Spans =
                {
                    new Span()
                    {
                        Text = "You need to admin your device and your company authority to access this app.\n\nYou may provide an admin with this link: \n\n",
                        TextColor = Color.Black
                    },
                    new Span()
                    {
                        Text = "https://support.example/help/",
                        TextColor = textColor,
                        TextDecorations = TextDecorations.Underline
                    },
                    new Span()
                {
                    Text = "\n\nIf your device is lost or you want to logout, please access this link: \n\n",
                     TextColor = Color.Black,
                },
                     new Span()
                    {
                        Text = "https://support.example/help/",
                        TextColor = textColor,
                        TextDecorations = TextDecorations.Underline
                    },
                    new Span()
                    {
                        Text = "\n\nYou are recommended to login to device with serial number below: \n\n",
                        TextColor = Color.Black,
                    },
                    new Span()
                    {
                        Text = "gc.SerialNo",
                        TextColor = Color.Black,
                    }
                }
            };

            // Setting FormattedText makes the label render these spans instead of any plain Text
            // value.
            this.FormattedText = formattedString;
        }
    }
}
