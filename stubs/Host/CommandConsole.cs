// Host stand-in (a platform head, headless): the console that drives the app, one command a line on standard input, answers on standard output.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Inspection.Management.Host
{
    /// <summary>
    /// Commands (one a line; answers are one line each unless said otherwise):
    /// <list type="bullet">
    /// <item><c>page</c> → <c>page: PAGETYPE | TITLE | VIEWMODELTYPE</c> (the page shown: top popup, top modal page, else
    /// MainPage down through FlyoutPage.Detail / NavigationPage.CurrentPage / TabbedPage.CurrentPage).</item>
    /// <item><c>show PATH</c> → <c>PATH = VALUE</c> (a property of the page's view model; PATH like A, A.B, List[2].Name).</item>
    /// <item><c>list PATH</c> → <c>PATH: N items</c>, then N lines <c>[i] ITEM</c>.</item>
    /// <item><c>set PATH VALUE</c> → <c>PATH = VALUE</c> (read back). VALUE is the rest of the line, converted to the
    /// property's type; <c>@PATH</c> takes another view-model value (e.g. <c>@Vessels[2]</c>), <c>@null</c> is null.</item>
    /// <item><c>do PATH [ARG]</c> → <c>done: PATH</c> (ICommand PATH run with ARG: the rest of the line converted to the
    /// command's parameter type, or <c>@LIST[i]</c>, or <c>#XNAME[i]</c>: row i of the list XNAME, as a button in that row's
    /// template passes it); <c>done: PATH (still busy after Ns)</c> when it did not settle.</item>
    /// <item><c>set XNAME[i].NAME VALUE</c> → <c>XNAME[i].NAME = VALUE</c> (the field NAME of row i of the list XNAME typed into).</item>
    /// <item><c>tap XNAME</c> → <c>tapped: XNAME</c> (the x:Name'd element, else the control running the command XNAME: a
    /// button clicks, a tap gesture fires, a switch/check box toggles, a toolbar item activates; hidden: error); <c>tap XNAME[i]</c> taps row i of the list XNAME;
    /// <c>tap XNAME[i].NAME</c> presses the control NAME of that row (its x:Name, or the command it runs, or its type);
    /// <c>tap XNAME[i].NAME[j]</c> picks row j of that control's list or drop-down.</item>
    /// <item><c>drop XNAME[i] PATH[;PATH...]</c> → <c>dropped: XNAME[i]</c> (image files dragged from the desktop onto the
    /// drop target of row i of the list XNAME, as the UWP head's drop renderer hands them over).</item>
    /// <item><c>rows XNAME</c> → <c>XNAME: N rows</c>, then N lines <c>[i] ITEM</c> or <c>[i] header: KEY</c> (the rows a
    /// Telerik list shows: group headers, each followed by its items while expanded).</item>
    /// <item><c>back</c> → <c>back: now on PAGETYPE</c>, or <c>back: nothing to go back to</c> (the hardware back button).</item>
    /// <item><c>quit</c> → <c>bye</c>.</item>
    /// <item>PATH may start with <c>flyout:</c> to address the drawer's (FlyoutPage.Flyout's) view model instead.</item>
    /// </list>
    /// Failures answer <c>error: ...</c>. After set/do/tap/back the console waits until the app has settled: the
    /// async-void methods started are done, no work is queued on the UI thread and it stayed quiet for --settle ms
    /// (at most --timeout s; a question waiting for its answer line does not time out). Questions the app asks
    /// meanwhile (alerts, pickers, prompts) print their line and take the next input line as the answer.
    /// </summary>
    public sealed class CommandConsole
    {
        private readonly UiThread _ui;
        private readonly LineSource _lines;
        private readonly HostOptions _options;
        private readonly PageTracker _pages = new PageTracker();
        private readonly WebViews _webViews = new WebViews();

        public CommandConsole(UiThread ui, LineSource lines, HostOptions options)
        {
            _ui = ui;
            _lines = lines;
            _options = options;
            _pages.Failed = e =>
            {
                HostConsole.Say("unhandled: " + Describe(e));
                HostConsole.Log(e.ToString());
            };
        }

        public bool QuitRequested { get; private set; }

        public void RequestQuit()
        {
            QuitRequested = true;
            _ui.Wake();
        }

        /// <summary>Reads and runs commands until quit or the end of input. On the UI thread.</summary>
        public void Run()
        {
            while (!QuitRequested)
            {
                var line = WaitForCommand();
                if (line == null)
                    break;
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                    continue;
                Execute(line);
            }
        }

        /// <summary>Runs the UI thread's work and refreshes the pages until nothing more happens at once.</summary>
        public void Pump()
        {
            for (var round = 0; round < 100; round++)
            {
                _ui.RunPending();
                var changed = _pages.Refresh();
                _webViews.Refresh();
                if (!changed && !_ui.HasPending)
                    return;
            }
        }

        /// <summary>
        /// Runs the UI thread until the work started after <paramref name="baseline"/> (the count of running
        /// async-void methods before it) is over and the thread stayed quiet; false on time-out.
        /// </summary>
        public bool Settle(int baseline, Task alsoWaitFor = null)
        {
            _ui.MarkActivity();
            var clock = Stopwatch.StartNew();
            var limit = TimeSpan.FromSeconds(_options.TimeoutSeconds);
            while (true)
            {
                Pump();
                if (QuitRequested)
                    return true;
                if (_lines.Waiting > 0)
                {
                    // A question waits for its answer line: that is the user's turn, not the app being busy.
                    clock.Restart();
                    _ui.WaitForWork(50);
                    continue;
                }
                // A web view waiting for the user is the user's turn too: the console takes commands again.
                var done = (_ui.Operations <= baseline || _webViews.WaitForUser) && (alsoWaitFor == null || alsoWaitFor.IsCompleted);
                if (done && !_ui.HasPending && _ui.QuietMilliseconds >= _options.SettleMilliseconds)
                    return true;
                if (clock.Elapsed > limit)
                    return false;
                var wait = done ? Math.Max(1, _options.SettleMilliseconds - (int)Math.Min(_ui.QuietMilliseconds, int.MaxValue)) : 50;
                _ui.WaitForWork(Math.Min(wait, 50));
            }
        }

        private string WaitForCommand()
        {
            while (true)
            {
                Pump();
                if (QuitRequested)
                    return null;
                if (_lines.TryTakeCommand(out var line))
                    return line;
                _ui.WaitForWork(100);
            }
        }

        public void Execute(string line)
        {
            var (command, rest) = Split(line);
            try
            {
                switch (command.ToLowerInvariant())
                {
                    case "page":
                        Pump();
                        HostConsole.Say(PageLine("page: "));
                        break;
                    case "show":
                        Pump();
                        Show(rest);
                        break;
                    case "list":
                        Pump();
                        List(rest);
                        break;
                    case "set":
                        Set(rest);
                        break;
                    case "do":
                        Do(rest);
                        break;
                    case "tap":
                        Tap(rest);
                        break;
                    case "rows":
                        Pump();
                        Rows(rest);
                        break;
                    case "drop":
                        Drop(rest);
                        break;
                    case "back":
                        Back();
                        break;
                    case "quit":
                    case "exit":
                        QuitRequested = true;
                        HostConsole.Say("bye");
                        break;
                    default:
                        HostConsole.Say($"error: unknown command '{command}' (page, show, list, set, do, tap, rows, drop, back, quit)");
                        break;
                }
            }
            catch (Exception e)
            {
                HostConsole.Say("error: " + Describe(e));
                if (!(e is ConsoleException))
                    HostConsole.Log(e.ToString());
            }
        }

        public static string Describe(Exception e)
        {
            while ((e is System.Reflection.TargetInvocationException || e is AggregateException) && e.InnerException != null)
                e = e.InnerException;
            return e is ConsoleException ? e.Message : $"{e.GetType().Name}: {e.Message}";
        }

        /// <summary><c>PREFIX PAGETYPE | TITLE | VIEWMODELTYPE</c> for the page shown.</summary>
        public static string PageLine(string prefix)
        {
            var page = PageTracker.CurrentPage();
            if (page == null)
                return prefix + "(none) |  | (none)";
            return $"{prefix}{ViewModelPaths.TypeName(page.GetType())} | {page.Title} | {ViewModelPaths.TypeName(page.BindingContext?.GetType())}";
        }

        /// <summary>The object a path starts from: the shown page's view model, or with "flyout:" the drawer's.</summary>
        private static (object Root, string Path) Target(string path)
        {
            path = (path ?? string.Empty).Trim();
            const string flyout = "flyout:";
            if (path.StartsWith(flyout, StringComparison.OrdinalIgnoreCase))
            {
                var vm = PageTracker.FlyoutViewModel() ?? throw new ConsoleException("No flyout (drawer) page with a view model is shown.");
                return (vm, path.Substring(flyout.Length).Trim());
            }
            return (ViewModel(), path);
        }

        private static object ViewModel()
        {
            var page = PageTracker.CurrentPage() ?? throw new ConsoleException("No page is shown.");
            return page.BindingContext ?? throw new ConsoleException($"The page {page.GetType().Name} has no view model (BindingContext).");
        }

        private static (string Head, string Tail) Split(string text)
        {
            text = (text ?? string.Empty).TrimStart();
            var space = text.IndexOfAny(new[] { ' ', '\t' });
            return space < 0 ? (text, string.Empty) : (text.Substring(0, space), text.Substring(space + 1));
        }

        private void Show(string path)
        {
            var (root, inner) = Target(path);
            var value = ViewModelPaths.Get(root, inner);
            HostConsole.Say($"{path.Trim()} = {ViewModelPaths.Format(value)}");
        }

        private void List(string path)
        {
            var (root, inner) = Target(path);
            var items = ViewModelPaths.Items(ViewModelPaths.Get(root, inner), inner);
            HostConsole.Say($"{path.Trim()}: {items.Count} items");
            for (var i = 0; i < items.Count; i++)
                HostConsole.Say($"[{i}] {ViewModelPaths.ItemText(items[i])}");
        }

        private void Set(string text)
        {
            var (path, value) = Split(text);
            if (path.Length == 0)
                throw new ConsoleException("set needs a property and a value: set NAME VALUE");
            Pump();
            var (vm, inner) = Target(path);
            var baseline = _ui.Operations;
            var row = System.Text.RegularExpressions.Regex.Match(inner, @"^(\w+)\[(\d+)\]\.(\w+)$");
            var list = row.Success && vm.GetType().GetProperty(row.Groups[1].Value) == null ? FindByName(row.Groups[1].Value) : null;
            var now = list != null && RowViews.Rows(list) != null
                ? TypeInRow(list, row.Groups[1].Value, int.Parse(row.Groups[2].Value), row.Groups[3].Value, value)
                : ViewModelPaths.Set(vm, inner, value);
            Settle(baseline);
            HostConsole.Say($"{path} = {ViewModelPaths.Format(now)}");
        }

        private void Do(string text)
        {
            var (path, argument) = Split(text);
            if (path.Length == 0)
                throw new ConsoleException("do needs a command: do NAME [ARG]");
            Pump();
            var (vm, inner) = Target(path);
            var command = ViewModelPaths.Get(vm, inner) as ICommand
                ?? throw new ConsoleException($"'{path}' is not a command.");
            // Without an argument, do what tapping the control bound to the command does: pass its CommandParameter.
            object parameter = BoundParameter(command);
            if (argument.StartsWith("#"))
                parameter = Row(argument.Trim());
            else if (argument.Length > 0)
            {
                var type = ViewModelPaths.CommandParameterType(command.GetType()) ?? typeof(object);
                parameter = ViewModelPaths.Convert(argument, type, vm);
            }
            if (!command.CanExecute(parameter))
                throw new ConsoleException($"{path} can't run now (CanExecute is false).");
            var baseline = _ui.Operations;
            command.Execute(parameter);
            var settled = Settle(baseline);
            HostConsole.Say(settled ? $"done: {path}" : $"done: {path} (still busy after {_options.TimeoutSeconds}s)");
        }

        /// <summary>The CommandParameter of the first element (or gesture) on the page shown whose Command is this command.</summary>
        private static object BoundParameter(ICommand command)
        {
            var top = PageTracker.TopLevelPage();
            if (top == null)
                return null;
            var pending = new Stack<Element>(PageTracker.VisibleChain(top));
            while (pending.Count > 0)
            {
                var element = pending.Pop();
                var sources = new List<object> { element };
                if (element is View view)
                    sources.AddRange(view.GestureRecognizers);
                foreach (var source in sources)
                {
                    var type = source.GetType();
                    if (ReferenceEquals(type.GetProperty("Command")?.GetValue(source), command))
                        return type.GetProperty("CommandParameter")?.GetValue(source);
                }
                foreach (var child in ((IElementController)element).LogicalChildren)
                    pending.Push(child);
            }
            return null;
        }

        private void Tap(string text)
        {
            var name = text.Trim();
            if (name.Length == 0)
                throw new ConsoleException("tap needs an x:Name: tap NAME");
            Pump();
            var row = -1;
            var bracket = name.IndexOf('[');
            var close = name.IndexOf(']');
            var control = close > 0 && close + 1 < name.Length && name[close + 1] == '.' ? name.Substring(close + 2) : null;
            if (bracket > 0 && close > bracket && !int.TryParse(name.Substring(bracket + 1, close - bracket - 1), out row))
                throw new ConsoleException("tap NAME[i] needs a row number");
            var listName = bracket > 0 ? name.Substring(0, bracket) : name;
            var element = FindByName(listName) ?? (bracket < 0 ? FindByCommand(name) : null)
                ?? throw new ConsoleException($"No element named '{listName}' on the page shown.");
            var baseline = _ui.Operations;
            if (control != null)
                TapInRow(element, listName, row, control);
            else if (bracket > 0)
                TapRow(element, listName, row);
            else
                Activate(element, name);
            var settled = Settle(baseline);
            HostConsole.Say(settled ? $"tapped: {name}" : $"tapped: {name} (still busy after {_options.TimeoutSeconds}s)");
        }

        /// <summary>The rows a Telerik list stand-in shows (its GetDisplayedItems): group header contexts and items.</summary>
        private static IList<object> DisplayedRows(object list, string name) =>
            RowViews.Rows(list) ?? throw new ConsoleException($"'{name}' ({list.GetType().Name}) is not a list with rows.");

        /// <summary>
        /// <c>tap LIST[i].NAME</c>: the control NAME of row i, made from the list's template for that row, pressed (NAME may be
        /// a command of the row's item too); <c>tap LIST[i].NAME[j]</c>: row j of the list or drop-down NAME in that row picked.
        /// As on UWP, a drop-down takes the focus from the control as it opens (the control is focused, then unfocused),
        /// then its row is tapped.
        /// </summary>
        private static void TapInRow(object list, string listName, int row, string name)
        {
            var pick = -1;
            var bracket = name.IndexOf('[');
            if (bracket > 0 && (!name.EndsWith("]") || !int.TryParse(name.Substring(bracket + 1, name.Length - bracket - 2), out pick)))
                throw new ConsoleException("tap LIST[i].NAME[j] needs a row number j");
            var controlName = bracket > 0 ? name.Substring(0, bracket) : name;
            var control = RowControl(list, listName, row, controlName);
            if (pick < 0)
            {
                Activate(control, name);
                return;
            }
            if (control is VisualElement box)
            {
                if (!box.IsEnabled)
                    throw new ConsoleException($"'{controlName}' of row {row} of '{listName}' is disabled.");
                box.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                box.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            }
            TapRow(control, controlName, pick);
        }

        /// <summary>The control NAME of row i of the list, made from the list's template for that row; missing or hidden: error.</summary>
        private static object RowControl(object list, string listName, int row, string name)
        {
            var rows = DisplayedRows(list, listName);
            if (row < 0 || row >= rows.Count)
                throw new ConsoleException($"'{listName}' shows {rows.Count} rows.");
            var control = RowViews.Find(RowViews.Build(list, rows[row]), name, rows[row], (list as BindableObject)?.BindingContext ?? ViewModel())
                ?? throw new ConsoleException($"Row {row} of '{listName}' has no control '{name}'.");
            return RowViews.IsShown(control) ? control : throw new ConsoleException($"'{name}' of row {row} of '{listName}' is hidden.");
        }

        /// <summary><c>set LIST[i].NAME VALUE</c>: the field NAME of row i takes the text as a user types it: focused, text, unfocused.</summary>
        private static object TypeInRow(object list, string listName, int row, string name, string value)
        {
            var field = RowControl(list, listName, row, name) as VisualElement;
            var text = field?.GetType().GetProperty("Text") ?? throw new ConsoleException($"'{name}' of row {row} of '{listName}' takes no text.");
            if (!field.IsEnabled || (field as InputView)?.IsReadOnly == true)
                throw new ConsoleException($"'{name}' of row {row} of '{listName}' is read-only.");
            field.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            text.SetValue(field, value);
            field.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            return text.GetValue(field);
        }

        /// <summary>
        /// <c>drop XNAME[i] PATHS</c>: what the UWP head's renderer of a drop target (an image whose BindingContext has
        /// <c>DropedImageItems</c>) does when files are dropped on it: the .jpg/.jpeg/.png files, read, go to that target.
        /// </summary>
        private void Drop(string text)
        {
            var (name, paths) = Split(text);
            if (Device.RuntimePlatform != Device.UWP)
                throw new ConsoleException("only the UWP head takes files dropped from the desktop.");
            Pump();
            var row = Row("#" + name);
            var list = FindByName(name.Substring(0, name.IndexOf('[')));
            var target = RowViews.Build(list, row).SelectMany(v => new[] { (Element)v }.Concat(v.Descendants()))
                .FirstOrDefault(e => e.GetType().GetMethod("DropedImageItems") != null)
                ?? throw new ConsoleException($"'{name}' has no drop target.");
            var method = target.GetType().GetMethod("DropedImageItems");
            var listType = method.GetParameters()[0].ParameterType;
            var files = (System.Collections.IList)Activator.CreateInstance(listType);
            foreach (var path in paths.Split(';').Select(p => p.Trim()).Where(p => p.Length > 0))
            {
                if (!new[] { ".jpg", ".jpeg", ".png" }.Contains(System.IO.Path.GetExtension(path).ToLowerInvariant()))
                    continue;
                var file = Activator.CreateInstance(listType.GetGenericArguments()[0]);
                file.GetType().GetProperty("ImageStream").SetValue(file, new System.IO.MemoryStream(System.IO.File.ReadAllBytes(path)));
                file.GetType().GetProperty("ImageExtension").SetValue(file, System.IO.Path.GetExtension(path));
                files.Add(file);
            }
            var baseline = _ui.Operations;
            method.Invoke(target, new object[] { files });
            var settled = Settle(baseline);
            HostConsole.Say(settled ? $"dropped: {name}" : $"dropped: {name} (still busy after {_options.TimeoutSeconds}s)");
        }

        /// <summary><c>#XNAME[i]</c>: row i of the list XNAME, what that row's template is bound to.</summary>
        private static object Row(string text)
        {
            var bracket = text.IndexOf('[');
            if (bracket < 2 || !text.EndsWith("]") || !int.TryParse(text.Substring(bracket + 1, text.Length - bracket - 2), out var row))
                throw new ConsoleException("a row is given as #NAME[i]");
            var name = text.Substring(1, bracket - 1);
            var rows = DisplayedRows(FindByName(name) ?? throw new ConsoleException($"No element named '{name}' on the page shown."), name);
            return row >= 0 && row < rows.Count ? rows[row] : throw new ConsoleException($"'{name}' shows {rows.Count} rows.");
        }

        private static bool IsHeader(object row) => RowViews.IsHeader(row);

        private void Rows(string text)
        {
            var name = text.Trim();
            var rows = DisplayedRows(FindByName(name) ?? throw new ConsoleException($"No element named '{name}' on the page shown."), name);
            HostConsole.Say($"{name}: {rows.Count} rows");
            for (var i = 0; i < rows.Count; i++)
                HostConsole.Say(IsHeader(rows[i])
                    ? $"[{i}] header: {ViewModelPaths.ItemText(rows[i].GetType().GetProperty("Key")?.GetValue(rows[i]))}"
                    : $"[{i}] {ViewModelPaths.ItemText(rows[i])}");
        }

        /// <summary>A tap on a row of a Telerik list, as the stand-in's SimulateGroupHeaderTap / SimulateItemTap play it.</summary>
        private static void TapRow(object list, string name, int row)
        {
            var rows = DisplayedRows(list, name);
            if (row < 0 || row >= rows.Count)
                throw new ConsoleException($"'{name}' shows {rows.Count} rows.");
            if (!RowViews.IsShown(list))
                throw new ConsoleException($"'{name}' is hidden.");
            if (list is VisualElement { IsEnabled: false })
                throw new ConsoleException($"'{name}' is disabled.");
            // A group's header row of a Xamarin.Forms list is its header cell: the tap lands on what it shows.
            if (list is ListView && IsHeader(rows[row]))
                Activate(RowViews.Build(list, rows[row]).FirstOrDefault() ?? throw new ConsoleException($"'{name}' has no group header template."), $"{name}[{row}]");
            else if (list is ListView grouped && grouped.IsGroupingEnabled)
            {
                var header = rows.Take(row + 1).ToList().FindLastIndex(IsHeader);
                grouped.NotifyRowTapped(rows.Take(row + 1).Count(IsHeader) - 1, row - header - 1, null);
            }
            else if (list is ListView plain)
                plain.NotifyRowTapped(row, null);
            else if (list is SelectableItemsView selectable)
                selectable.SelectedItem = rows[row];
            else
                list.GetType().GetMethod(IsHeader(rows[row]) ? "SimulateGroupHeaderTap" : "SimulateItemTap").Invoke(list, new[] { rows[row] });
        }

        /// <summary>The pages shown, the top one first; a container page's own elements are its pages, so containers are left out.</summary>
        private static List<Page> ShownPages()
        {
            var top = PageTracker.TopLevelPage();
            if (top == null)
                return new List<Page>();
            var chain = PageTracker.VisibleChain(top);
            chain.Reverse();
            // A drawer item can be tapped after opening the drawer: the flyout page comes last.
            var flyout = PageTracker.VisibleChain(Application.Current.MainPage).OfType<FlyoutPage>().FirstOrDefault()?.Flyout;
            if (flyout != null && !chain.Contains(flyout))
                chain.Add(flyout);
            return chain.Where(p => !(p is NavigationPage || p is FlyoutPage || p is MultiPage<Page>)).ToList();
        }

        /// <summary>
        /// The control (or tap, also a text span's) on the pages shown that runs the command NAME of its own view model or of
        /// its page's, a shown one first.
        /// </summary>
        private static object FindByCommand(string name) =>
            ShownPages().SelectMany(page => Elements(page).SelectMany(RowViews.Pressables).Where(source => RowViews.CommandOf(source) is ICommand command
                    && new[] { source.BindingContext, page.BindingContext }.Any(vm => vm != null && ReferenceEquals(vm.GetType().GetProperty(name)?.GetValue(vm), command))))
                .OrderBy(e => RowViews.IsShown(e) ? 0 : 1).FirstOrDefault();

        private static object FindByName(string name)
        {
            foreach (var page in ShownPages())
            {
                object found;
                try
                {
                    found = page.FindByName<object>(name);
                }
                catch (Exception)
                {
                    found = null;
                }
                // A page built in C# names its elements by StyleId only (a shown one first, where several share a name); an
                // element without a name goes by its type.
                var elements = Elements(page);
                found = found ?? elements.Where(e => e.StyleId == name).OrderBy(e => RowViews.IsShown(e) ? 0 : 1).FirstOrDefault()
                    ?? elements.FirstOrDefault(e => e.GetType().Name == name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static BindableProperty _popupProperty;

        /// <summary>The page's elements, and those of each Telerik popup open on it (attached to a view, outside its children).</summary>
        private static List<Element> Elements(Page page)
        {
            _popupProperty = _popupProperty ?? AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType("Telerik.XamarinForms.Primitives.RadPopup", false)).FirstOrDefault(t => t != null)
                ?.GetField("PopupProperty")?.GetValue(null) as BindableProperty;
            var elements = new List<Element>();
            foreach (var element in page.Descendants())
            {
                elements.Add(element);
                var popup = _popupProperty == null ? null : element.GetValue(_popupProperty);
                if (popup != null && Equals(popup.GetType().GetProperty("IsOpen")?.GetValue(popup), true) && popup.GetType().GetProperty("Content")?.GetValue(popup) is View content)
                    elements.AddRange(new Element[] { content }.Concat(content.Descendants()));
            }
            return elements;
        }

        private static void Activate(object element, string name)
        {
            if (!RowViews.IsShown(element))
                throw new ConsoleException($"'{name}' is hidden.");
            if (element is VisualElement { IsEnabled: false })
                throw new ConsoleException($"'{name}' is disabled.");
            // A tab view selects the tab whose header is tapped (then the header's own taps run, if it has any).
            if (element is View header && IsTabHeader(header.GetType()))
            {
                header.GetType().GetProperty("IsSelected").SetValue(header, true);
                if (!header.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                    return;
            }
            switch (element)
            {
                case IButtonController button:
                    button.SendPressed();
                    button.SendReleased();
                    button.SendClicked();
                    return;
                case MenuItem menuItem:
                    if (!menuItem.IsEnabled)
                        throw new ConsoleException($"'{name}' is disabled.");
                    ((IMenuItemController)menuItem).Activate();
                    return;
                case Xamarin.Forms.Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return;
                case CheckBox box:
                    box.IsChecked = !box.IsChecked;
                    return;
                case View telerikBox when telerikBox.GetType().Name == "RadCheckBox":
                    // The Telerik check boxes flip when tapped, as Xamarin.Forms' does.
                    var isChecked = telerikBox.GetType().GetProperty("IsChecked");
                    isChecked.SetValue(telerikBox, !(bool)isChecked.GetValue(telerikBox));
                    return;
                case TapGestureRecognizer gesture:
                    // A text span's tap is sent by the label that shows it.
                    var owner = gesture.Parent;
                    while (owner != null && !(owner is View))
                        owner = owner.Parent;
                    gesture.SendTapped((View)owner);
                    return;
            }
            // A control made of other views (a picker drawn by its template, a lookup) that does not handle taps itself is
            // tapped on the first shown view inside it that does.
            if (element is TemplatedView control && !control.GestureRecognizers.Any())
                element = control.Descendants().FirstOrDefault(d => (d is IButtonController || (d as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().Any() == true) && RowViews.IsShown(d)) ?? element;
            // A tap lands on the element or goes up to the nearest one that handles taps.
            for (var current = element as Element; current != null && !(current is Page); current = current.Parent)
            {
                if (current is IButtonController button && current != element)
                {
                    button.SendClicked();
                    return;
                }
                if (current is View view)
                {
                    var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault(g => g.NumberOfTapsRequired <= 1)
                        ?? view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (tap != null)
                    {
                        tap.SendTapped(view);
                        return;
                    }
                }
            }
            throw new ConsoleException($"'{name}' ({element.GetType().Name}) does nothing when tapped; use set or do.");
        }

        private static bool IsTabHeader(Type type) =>
            type != null && (type.FullName == "Telerik.XamarinForms.Primitives.TabViewHeaderItem" || IsTabHeader(type.BaseType));

        private void Back()
        {
            Pump();
            var baseline = _ui.Operations;
            var task = BackAsync();
            var settled = Settle(baseline, task);
            if (task.IsFaulted)
                throw task.Exception.GetBaseException();
            if (task.IsCompleted && !task.Result)
            {
                HostConsole.Say("back: nothing to go back to");
                return;
            }
            var shown = ViewModelPaths.TypeName(PageTracker.CurrentPage()?.GetType());
            HostConsole.Say($"back: now on {shown}" + (settled ? string.Empty : $" (still busy after {_options.TimeoutSeconds}s)"));
        }

        /// <summary>What a platform does with the back button: the top popup or modal page first, else MainPage; false when nothing handled it.</summary>
        private static async Task<bool> BackAsync()
        {
            var main = Application.Current?.MainPage;
            if (main == null)
                return false;
            var popups = PageTracker.PopupStack();
            if (popups.Count > 0)
            {
                if (!popups[popups.Count - 1].SendBackButtonPressed())
                    await PageTracker.PopPopupAsync();
                return true;
            }
            var modals = main.Navigation.ModalStack;
            if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed())
                    await main.Navigation.PopModalAsync();
                return true;
            }
            return main.SendBackButtonPressed();
        }
    }
}
