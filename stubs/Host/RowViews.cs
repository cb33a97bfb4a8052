// Host stand-in (a platform head, headless): the views a list makes for its rows from its templates, as a platform's list renders them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Inspection.Management.Host
{
    /// <summary>
    /// A list of the Telerik stand-ins or of Xamarin.Forms shows nothing here; a row's controls exist only when its
    /// template is made for it. <see cref="Build"/> makes them as a renderer does: the template (a selector picks)
    /// is made, put inside the list and given the row as its BindingContext. A data grid's row is its columns' cells,
    /// a tree's row its level's template.
    /// </summary>
    public static class RowViews
    {
        /// <summary>The rows the list shows: the Telerik stand-in's GetDisplayedItems, a grouped Xamarin.Forms list's group headers each
        /// followed by the group's items, else the ItemsSource.</summary>
        public static IList<object> Rows(object list)
        {
            if (list.GetType().GetMethod("GetDisplayedItems")?.Invoke(list, null) is IEnumerable shown)
                return shown.Cast<object>().ToList();
            if (list is ListView grouped && grouped.IsGroupingEnabled)
                return grouped.ItemsSource?.Cast<object>().SelectMany(g => new object[] { new GroupHeader(g) }.Concat(((IEnumerable)g).Cast<object>())).ToList();
            return (list as ItemsView<Cell>)?.ItemsSource?.Cast<object>().ToList()
                ?? (list as ItemsView)?.ItemsSource?.Cast<object>().ToList()
                ?? (list as BindableObject == null ? null : BindableLayout.GetItemsSource((BindableObject)list)?.Cast<object>().ToList());
        }

        public static bool IsHeader(object row) => row is GroupHeader || row?.GetType().Name == "GroupHeaderContext";

        /// <summary>The header row of a group of a Xamarin.Forms list with IsGroupingEnabled; its template is bound to the group.</summary>
        public sealed class GroupHeader
        {
            public GroupHeader(object group) => Group = group;
            public object Group { get; }
            public object Key => Group.GetType().GetProperty("Key")?.GetValue(Group);
            public override string ToString() => Convert.ToString(Key);
        }

        /// <summary>The templates a row of this list is made from (with no row: every template the list holds).</summary>
        public static IEnumerable<DataTemplate> Templates(object list, object row)
        {
            if (row == null)
                return Inner(list, "Columns").Concat(Inner(list, "Descriptors")).Append(list)
                    .SelectMany(o => o.GetType().GetProperties().Where(p => p.PropertyType == typeof(DataTemplate) && p.GetIndexParameters().Length == 0).Select(p => p.GetValue(o) as DataTemplate))
                    .Where(t => t != null).ToList();
            // A data grid's group header row is made from its group header template, as a list's is.
            if (IsHeader(row) && list.GetType().GetProperty("Columns") != null)
                return new[] { list.GetType().GetProperty("GroupHeaderTemplate")?.GetValue(list) as DataTemplate }.Where(t => t != null).ToList();
            if (list.GetType().GetProperty("Columns")?.GetValue(list) is IEnumerable columns)
                return columns.Cast<object>().Select(c => c.GetType().GetProperty("CellContentTemplate")?.GetValue(c) as DataTemplate).Where(t => t != null).ToList();
            if (list.GetType().GetProperty("Descriptors")?.GetValue(list) is IEnumerable descriptors)
            {
                var item = row?.GetType().GetProperty("Item")?.GetValue(row);
                return descriptors.Cast<object>()
                    .Where(d => item == null || (d.GetType().GetProperty("TargetType")?.GetValue(d) as Type)?.IsInstanceOfType(item) != false)
                    .Select(d => d.GetType().GetProperty("ItemTemplate")?.GetValue(d) as DataTemplate).Where(t => t != null).Take(1).ToList();
            }
            var templates = new List<DataTemplate> { list.GetType().GetProperty(IsHeader(row) ? "GroupHeaderTemplate" : "ItemTemplate")?.GetValue(list) as DataTemplate };
            if (list is BindableObject bindable && !IsHeader(row))
                templates.Add(BindableLayout.GetItemTemplate(bindable));
            return templates.Where(t => t != null).ToList();
        }

        private static IEnumerable<object> Inner(object owner, string name) =>
            (owner.GetType().GetProperty(name)?.GetValue(owner) as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();

        /// <summary>The views of a row (one a template), inside the list, bound to the row.</summary>
        public static List<View> Build(object list, object row)
        {
            var views = new List<View>();
            foreach (var template in Templates(list, row))
            {
                var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(row, list as BindableObject) : template;
                var content = chosen?.CreateContent();
                // As a list does: the row first, so the list's own context never reaches the row's views.
                if (content is BindableObject bound)
                    bound.BindingContext = row is GroupHeader header ? header.Group : row;
                if (content is Element element)
                    element.Parent = list as Element;
                var view = content is ViewCell cell ? cell.View : content as View;
                if (view != null)
                    views.Add(view);
            }
            return views;
        }

        /// <summary>
        /// The control of a row a user presses by NAME: its x:Name (or StyleId; a shown one first, where a platform shows one
        /// of several), else the control or tap whose command is the command NAME of the first view model that has one (the
        /// row's item, then the list's view model), else the first control of the type NAME (e.g. RadComboBox).
        /// </summary>
        public static object Find(IEnumerable<View> views, string name, params object[] viewModels)
        {
            var command = viewModels.Where(vm => vm != null).Select(vm => vm.GetType().GetProperty(name)?.GetValue(vm) as ICommand).FirstOrDefault(c => c != null);
            foreach (var view in views)
            {
                var all = new[] { (Element)view }.Concat(view.Descendants()).ToList();
                var named = all.Select(e => NameScope.GetNameScope(e)?.FindByName(name)).FirstOrDefault(e => e != null)
                    ?? all.FirstOrDefault(e => e.StyleId == name && IsShown(e)) ?? all.FirstOrDefault(e => e.StyleId == name);
                if (named != null)
                    return named;
                if (command == null)
                    continue;
                var pressed = all.SelectMany(Pressables).FirstOrDefault(p => ReferenceEquals(CommandOf(p), command));
                if (pressed != null)
                    return pressed;
            }
            return views.SelectMany(v => new[] { (Element)v }.Concat(v.Descendants())).FirstOrDefault(e => e.GetType().Name == name);
        }

        /// <summary>What a user presses on an element: the element itself, its taps and its text spans' taps.</summary>
        public static IEnumerable<BindableObject> Pressables(Element element) =>
            new BindableObject[] { element }
                .Concat((element as View)?.GestureRecognizers.OfType<BindableObject>() ?? Enumerable.Empty<BindableObject>())
                .Concat((element as Label)?.FormattedText?.Spans.SelectMany(span => span.GestureRecognizers).OfType<BindableObject>() ?? Enumerable.Empty<BindableObject>());

        /// <summary>The command a control or tap runs, if any.</summary>
        public static ICommand CommandOf(object source) => source.GetType().GetProperty("Command")?.GetValue(source) as ICommand;

        /// <summary>Whether the element and everything around it is shown: nothing hidden, no popup around it closed.</summary>
        public static bool IsShown(object element)
        {
            for (var current = element as Element; current != null; current = current.Parent)
                if (current is VisualElement { IsVisible: false } || (!(current is VisualElement) && Equals(current.GetType().GetProperty("IsOpen")?.GetValue(current), false)))
                    return false;
            return true;
        }

        /// <summary>Makes every template of the page's lists, for each row shown (once when none is): what fails, one line each.</summary>
        public static List<string> Check(Page page)
        {
            var problems = new List<string>();
            foreach (var list in page.Descendants().Where(e => Templates(e, null).Any()).ToList())
            {
                var rows = Rows(list) ?? new List<object>();
                foreach (var row in rows.Count == 0 ? new object[] { null } : rows.ToArray())
                {
                    try
                    {
                        if (row != null)
                            Build(list, row);
                        else
                            foreach (var template in Templates(list, null).Where(t => !(t is DataTemplateSelector)))
                                template.CreateContent();
                    }
                    catch (Exception e)
                    {
                        problems.Add($"{page.GetType().Name}: a row of {list.StyleId ?? list.GetType().Name}: {e.GetBaseException().Message}");
                        break;
                    }
                }
            }
            return problems;
        }
    }
}
