/*
 * Displays a view built from a DataTemplateSelector and rebuilds it whenever either the selector
 * or the context object changes, because both properties share one change handler.
 */
using Xamarin.Forms;

namespace Inspection.Management.Views.CustomViews
{
	public class TemplateView : ContentView
	{
		public static readonly BindableProperty TemplateSelectorProperty = BindableProperty.Create(propertyName: "TemplateSelector", returnType: typeof(DataTemplateSelector), declaringType: typeof(TemplateView), defaultValue: null,
		defaultBindingMode: BindingMode.OneWay, propertyChanged: OnTemplateChanged);

		public static readonly BindableProperty TemplateContextProperty = BindableProperty.Create(propertyName: "TemplateContext", returnType: typeof(object), declaringType: typeof(TemplateView), defaultValue: null,
		defaultBindingMode: BindingMode.OneWay, propertyChanged: OnTemplateChanged);

		public DataTemplateSelector TemplateSelector
		{
			get { return (DataTemplateSelector)GetValue(TemplateSelectorProperty); }
			set { SetValue(TemplateSelectorProperty, value); }
		}

		public object TemplateContext
		{
			get { return GetValue(TemplateContextProperty); }
			set { SetValue(TemplateContextProperty, value); }
		}

		static void OnTemplateChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var current = (TemplateView)bindable;
			// With no selector set, a context change leaves the current Content as it is.
			if (current.TemplateSelector != null) {
				// The selector gets a null item and this view as the container, so its choice has
				// to come from the container.
				var selectedTemplate = current.TemplateSelector.SelectTemplate(null, bindable);
				// If no template is chosen, Content becomes null and the view goes blank.
				current.Content = (View)selectedTemplate?.CreateContent();
			}
		}
	}
}
