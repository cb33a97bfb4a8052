/*
 * Builds the cell template that shows a row's ItemName as one semibold, non-wrapping label. Each
 * time the grid creates a cell, the template lambda runs again, so FindStaticResource runs once
 * per cell. It looks in the page's own Resources first and then in the application's.
 */
using System;
using Prism.Unity;
using Prism.Services;
using Prism.Navigation;
using System.Collections.Generic;
namespace Inspection.Management.Views
{
    using Inspection.Management.Model;
    using Inspection.Management.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Inspection.Management.GridGroupDiscriptor;
    using Inspection.Management.Views.CustomPages;
    using Xamarin.Essentials;
    using Telerik.XamarinForms.Input;
    using Inspection.Management.Converters;

    public partial class MainSectionQuestionGridviewPage : VContentPage
    {
        private DataTemplate CreateItemNameTemplate()
        {
            // The lambda runs once per created cell, so each cell gets its own span, label and
            // layout. No view may be shared between cells.
            return new DataTemplate(() =>
            {
                var itemNameSpan = new Span();
                itemNameSpan.SetBinding(Span.TextProperty, "ItemName");

                var formattedText = new FormattedString();
                formattedText.Spans.Add(itemNameSpan);

                // The cast needs SemiBoldFontFamily to hold a string. A missing key throws from
                // FindStaticResource instead of giving null.
                var itemNameLabel = new Label
                {
                    FontFamily = (string)FindStaticResource("SemiBoldFontFamily"),
                    FontSize = 12d,
                    LineBreakMode = LineBreakMode.NoWrap,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center,
                    FormattedText = formattedText
                };

                // A padding of (10, 5) gives 10 units on the left and right and 5 units on the top
                // and bottom.
                var itemLayout = new StackLayout
                {
                    Padding = new Thickness(10d, 5d),
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 16d,
                    VerticalOptions = LayoutOptions.Center
                };
                itemLayout.Children.Add(itemNameLabel);
                return itemLayout;
            });
        }

        /// <summary>
        /// A page-level entry wins over an application-level entry with the same key. When neither
        /// dictionary holds the key, a KeyNotFoundException is thrown with the key as its message.
        /// </summary>
        private object FindStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException(key);
        }
    }
}
