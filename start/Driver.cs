/*
 * Drives the running app as a user would: shows the page on top with what it holds, taps buttons,
 * labels, cells and toolbar items by their text, picks list items by number, toggles switches,
 * types into entries, goes back, answers alerts, and moves the simulated scanners. Pages get
 * their appearing and disappearing calls as a phone would send them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using companion_xamarin;
using companion_xamarin.Models;
using companion_xamarin.Views;
using ElriZo.Capture;
using FormsPlatformStandIn;
using PhoneStandIn;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace companion_start
{
    /// <summary>
    /// Works in three layers. Execute splits a command line and dispatches it. Collect walks the
    /// page on top through Dump and fills three lists, targets, items and inputs, which tap, pick,
    /// toggle, type and choose then index into; each of those commands calls Collect again first,
    /// so its numbers match the listing just printed. Every change to the app goes through Run,
    /// which drains the platform queue and then calls Appear to send appearing and disappearing
    /// calls. Pending holds the one open alert, action sheet or prompt until Answer resolves it.
    /// </summary>
    public class Driver : IDisposable
    {
        /// <summary>
        /// Assigned only inside the Run call at the end of Start, so it is null while the platform
        /// and scanners are being set up.
        /// </summary>
        public App App { get; private set; }
        /// <summary>
        /// Created in Start and disposed only by Dispose.
        /// </summary>
        DevicesServer server;
        /// <summary>
        /// The latest AlertArguments, ActionSheetArguments or PromptArguments the app raised. The
        /// subscriptions simply overwrite it, so a second question asked before the first is
        /// answered replaces it.
        /// </summary>
        object pending;
        /// <summary>
        /// The chain as of the last Appear. Only differences against it trigger appearing or
        /// disappearing calls.
        /// </summary>
        List<Page> shown = new List<Page>();
        /// <summary>
        /// Label and action pairs from the last Collect, in dump order with toolbar items first;
        /// Tap searches them.
        /// </summary>
        readonly List<(string Text, Action Act)> targets = new List<(string, Action)>();
        /// <summary>
        /// One action per listed row or item; the number printed as "#n" is its index here.
        /// </summary>
        readonly List<Action> items = new List<Action>();
        /// <summary>
        /// Switches, checkboxes, entries and pickers in dump order; the number printed in brackets
        /// is the index here.
        /// </summary>
        readonly List<Element> inputs = new List<Element>();

        /// <summary>Starts the phone stand-in, the devices service and the app; prefs are kept in dataDir.</summary>
        public static Driver Start(string dataDir)
        {
            FormsPlatform.Init();
            Phone.Register(Path.Combine(dataDir, "companion-prefs.json"));
            var driver = new Driver { server = new DevicesServer(Path.Combine(AppContext.BaseDirectory, "devices.json")) };
            // The scanners in reach, none connected yet.
            lock (SimulatedScanners.All) SimulatedScanners.All.Clear();
            // Add leaves Connected false, so the app sees neither scanner until a connect command.
            // The last two arguments are type 0 and battery levels of 80 and 40 percent.
            SimulatedScanners.Add("Scanner D750 [C3D4]", "0005A1B2C3D4", 0, 80);
            SimulatedScanners.Add("Scanner S700 [C3D5]", "0005A1B2C3D5", 0, 40);
            // These subscriptions exist before App is built, so an alert the app raises while
            // starting is still caught.
            MessagingCenter.Subscribe<Page, AlertArguments>(driver, Page.AlertSignalName, (p, a) => driver.pending = a);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(driver, Page.ActionSheetSignalName, (p, a) => driver.pending = a);
            MessagingCenter.Subscribe<Page, PromptArguments>(driver, Page.PromptSignalName, (p, a) => driver.pending = a);
            // App is constructed inside Run, so the work it queues is drained and its first pages
            // get their appearing calls before Start returns.
            driver.Run(() => driver.App = new App());
            return driver;
        }

        /// <summary>
        /// The action and then Appear are each posted and followed by RunUntilIdle. This way Appear
        /// runs after whatever the action queued, and it compares against the page chain that the
        /// action left behind.
        /// </summary>
        void Run(Action action)
        {
            FormsPlatform.Post(action);
            FormsPlatform.RunUntilIdle();
            FormsPlatform.Post(Appear);
            FormsPlatform.RunUntilIdle();
        }

        /// <summary>The pages shown, from the app's main page to the one on top.</summary>
        public List<Page> Chain()
        {
            // Starts at the last modal page when one is open, so the main page itself is then not
            // in the chain.
            var chain = new List<Page>();
            Page page = App.MainPage;
            var modals = page?.Navigation.ModalStack;
            // A modal page is checked for before the loop, so the walk below starts from what is
            // actually on top.
            if (modals != null && modals.Count > 0) page = modals.Last();
            while (page != null)
            {
                chain.Add(page);
                // A MasterDetailPage leads to its master while the menu is presented and to its
                // detail otherwise. A page container such as a NavigationPage or TabbedPage leads
                // to its current page. Any other page ends the walk.
                page = page is MasterDetailPage md ? (md.IsPresented ? md.Master : md.Detail)
                    : page is IPageContainer<Page> container ? container.CurrentPage : null;
            }
            return chain;
        }

        /// <summary>
        /// Throws InvalidOperationException when the chain is empty, which happens when
        /// App.MainPage is null.
        /// </summary>
        public Page Top => Chain().Last();

        void Appear()
        {
            var chain = Chain();
            // Pages that left the chain disappear deepest first, because the old order is
            // reversed. For example, with shown [Main, Nav, A] and a new chain [Main, Nav, B], A
            // gets SendDisappearing, then B gets SendAppearing; Main and Nav get neither call.
            foreach (var gone in shown.Where(p => !chain.Contains(p)).Reverse()) gone.SendDisappearing();
            foreach (var page in chain.Where(p => !shown.Contains(p)))
            {
                // A renderer marks a shown page as on the platform; only then does it raise its alerts.
                platformEnabled.SetValue(page, true);
                page.SendAppearing();
            }
            // The new chain becomes the baseline for the next comparison.
            shown = chain;
        }

        public string Execute(string line)
        {
            // Splits only at the first space, so "type 2 hello world" gives the command "type" and
            // the argument "2 hello world". Command words are matched case-sensitively, so "Tap"
            // falls to the default branch.
            var words = line.Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (words[0])
                {
                    // Runs an empty action, so queued work and Appear still run before the screen
                    // is printed at the end.
                    case "show": Run(() => { }); break;
                    case "help": return "show | tap <text> | pick <n> | toggle <n> | type <n> <text> | choose <n> <option> | back | answer <button or text> | menu [item] | scanners | connect|disconnect <scanner> | scan <scanner> <data> | quit";
                    case "tap": Tap(arg); break;
                    // int.Parse throws FormatException for non-numbers, and an out-of-range index
                    // throws ArgumentOutOfRangeException; both are caught below.
                    case "pick": Collect(Top); Run(items[int.Parse(arg)]); break;
                    // The input is looked up before Run, against a fresh Collect; only the
                    // toggling itself goes through the queue.
                    case "toggle": var input = Input(arg); Run(() => Toggle(input)); break;
                    case "type":
                        var typed = arg.Split(' ', 2);
                        // A number that points at a switch or picker fails this cast with
                        // InvalidCastException. Only an Entry gets its Completed event; an Editor
                        // just has its text replaced.
                        var entry = (InputView)Input(typed[0]);
                        Run(() => { entry.Text = typed.Length > 1 ? typed[1] : ""; (entry as Entry)?.SendCompleted(); });
                        break;
                    case "choose":
                        var chosen = arg.Split(' ', 2);
                        var picker = (Picker)Input(chosen[0]);
                        // The option must match an item's text exactly. Text not in Items gives
                        // -1, which leaves nothing selected.
                        Run(() => { picker.SelectedIndex = picker.Items.IndexOf(chosen[1]); });
                        break;
                    case "back": Run(Back); break;
                    case "answer": Run(() => Answer(arg)); break;
                    case "menu": return Menu(arg);
                    // Property keys are printed in hex, for example 0x204=3.
                    case "scanners": return string.Join("\n", SimulatedScanners.All.Select(s => $"{s.Name} {s.BluetoothAddress} {(s.Connected ? "connected" : "not connected")} battery {s.BatteryLevel}% resets {s.Resets}{string.Concat(s.Properties.Select(p => $" 0x{p.Key:x}={p.Value}"))}"));
                    // The scanner is resolved inside the queued action, so an unknown name throws
                    // there rather than before Run.
                    case "connect": Run(() => SimulatedScanners.Connect(Scanner(arg))); break;
                    case "disconnect": Run(() => SimulatedScanners.Disconnect(Scanner(arg))); break;
                    case "scan":
                        var scan = arg.Split(' ', 2);
                        Run(() => SimulatedScanners.Scan(Scanner(scan[0]), scan.Length > 1 ? scan[1] : ""));
                        break;
                    default: return "Unknown command; type help.";
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is InvalidCastException || ex is InvalidOperationException)
            {
                return "Cannot: " + ex.Message;
            }
            // Every command that does not return early ends by printing the refreshed top page.
            return Show();
        }

        /// <summary>
        /// An exact, case-insensitive match on address or name wins first. Otherwise the first
        /// scanner whose name contains the text is used, so "C3D5" finds the S700 through its name.
        /// </summary>
        static SimulatedScanner Scanner(string nameOrAddress) =>
            SimulatedScanners.Find(nameOrAddress) ?? SimulatedScanners.All.FirstOrDefault(s => s.Name.Contains(nameOrAddress, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException("no scanner " + nameOrAddress);

        Element Input(string number)
        {
            Collect(Top);
            // A negative number parses and passes the upper-bound check, then indexing throws
            // ArgumentOutOfRangeException, which Execute catches.
            return int.TryParse(number, out var n) && n < inputs.Count ? inputs[n] : throw new ArgumentException("no input " + number);
        }

        static void Toggle(Element input)
        {
            // Only a Switch or CheckBox flips; any other input is refused with ArgumentException.
            if (input is Switch sw) sw.IsToggled = !sw.IsToggled;
            else if (input is CheckBox box) box.IsChecked = !box.IsChecked;
            else throw new ArgumentException("not a switch");
        }

        void Tap(string text)
        {
            Collect(Top);
            // An exact, case-insensitive match is tried first, so "ok" picks a button reading "OK"
            // over an earlier one reading "Book". Only when there is none does the first
            // containing label in dump order win.
            var target = targets.FirstOrDefault(t => string.Equals(t.Text, text, StringComparison.OrdinalIgnoreCase));
            if (target.Act == null) target = targets.FirstOrDefault(t => t.Text.Contains(text, StringComparison.OrdinalIgnoreCase));
            if (target.Act == null) throw new ArgumentException("nothing to tap reads " + text);
            Run(target.Act);
        }

        /// <summary>The phone's back key: the page on top handles it, a modal page is closed, else the app would close.</summary>
        void Back()
        {
            var modals = App.MainPage.Navigation.ModalStack;
            if (modals.Count > 0)
            {
                // SendBackButtonPressed returns true when the page handled the key itself.
                // Otherwise the modal is popped without awaiting, and the following Appear in Run
                // settles the result.
                if (!modals.Last().SendBackButtonPressed()) _ = App.MainPage.Navigation.PopModalAsync();
            }
            else if (!App.MainPage.SendBackButtonPressed()) Console.WriteLine("(the app would close)");
        }

        void Answer(string text)
        {
            // Pending is cleared before SetResult, so a new question the app raises while
            // continuing is kept rather than wiped. With nothing open, the old value is restored
            // before throwing.
            var now = pending;
            pending = null;
            switch (now)
            {
                // An alert answers true only when the text equals its Accept label, ignoring case.
                // Any other text, including the Cancel label, answers false.
                case AlertArguments alert: alert.SetResult(string.Equals(text, alert.Accept, StringComparison.OrdinalIgnoreCase)); break;
                // Action sheet and prompt answers pass the text through unchecked, so text that
                // matches no button still becomes the result.
                case ActionSheetArguments sheet: sheet.SetResult(text); break;
                case PromptArguments prompt: prompt.SetResult(text); break;
                default: pending = now; throw new InvalidOperationException("no question is open");
            }
        }

        string Menu(string text)
        {
            // Needs a MainPage in the chain whose Master is a MenuPage. A different master fails
            // the cast with InvalidCastException, which Execute catches.
            var main = Chain().OfType<MainPage>().FirstOrDefault() ?? throw new InvalidOperationException("no menu on this page");
            var list = ((MenuPage)main.Master).menuItemsList;
            var entries = list.ItemsSource.Cast<MainMenuItem>().ToList();
            // An empty argument only lists the titles and changes nothing.
            if (text.Length == 0) return string.Join("\n", entries.Select(e => e.Title));
            int index = entries.FindIndex(e => string.Equals(e.Title, text, StringComparison.OrdinalIgnoreCase));
            if (index < 0) throw new ArgumentException("no menu item " + text);
            // The row is tapped by its index with a null cell, as a list item would be.
            Run(() => list.NotifyRowTapped(index, null));
            return Show();
        }

        /// <summary>
        /// Flattens line breaks so each entry stays on one output line; null gives "".
        /// </summary>
        static string Text(object value) => value?.ToString()?.Replace("\n", " ").Trim() ?? "";

        public string Show()
        {
            // Each Show reruns Collect, so every listing also rebuilds the numbering that later
            // commands use.
            var page = Top;
            var text = new StringBuilder(Collect(page));
            if (pending is AlertArguments alert) text.Append($"\n[alert] {alert.Title}: {alert.Message} [{alert.Accept}] [{alert.Cancel}]");
            // Action sheet buttons are listed first, then Cancel and Destruction, with null ones
            // left out.
            if (pending is ActionSheetArguments sheet) text.Append($"\n[choices] {sheet.Title}: " + string.Join(" ", sheet.Buttons.Concat(new[] { sheet.Cancel, sheet.Destruction }).Where(b => b != null).Select(b => $"[{b}]")));
            if (pending is PromptArguments prompt) text.Append($"\n[prompt] {prompt.Title}: {prompt.Message} [{prompt.Accept}] [{prompt.Cancel}]");
            return text.ToString();
        }

        string Collect(Page page)
        {
            // All three lists are emptied before the walk, so numbers from an earlier listing stop
            // being valid.
            targets.Clear();
            items.Clear();
            inputs.Clear();
            var text = new StringBuilder($"== {page.GetType().Name} \"{page.Title}\"\n");
            foreach (var item in page.ToolbarItems)
                Add(text, "toolbar", item.Text, () => ((IMenuItemController)item).Activate());
            Dump(page, text, "");
            // Drops the final newline left by the last element.
            return text.ToString().TrimEnd();
        }

        void Add(StringBuilder text, string kind, string label, Action act, string indent = "")
        {
            text.Append($"{indent}[{kind}] {label}\n");
            // The line is always printed, but it becomes tappable only with both an action and a
            // non-empty label. Plain text and unlabeled buttons therefore show up but cannot be
            // tapped.
            if (act != null && label.Length > 0) targets.Add((label, act));
        }

        void Dump(Element element, StringBuilder text, string indent)
        {
            // An invisible element hides its whole subtree.
            if (element is VisualElement visual && !visual.IsVisible) return;
            string more = indent + "  ";
            // Each matched case returns, so the children of these controls are never walked.
            switch (element)
            {
                case Button button: Add(text, "button", Text(button.Text), () => ((IButtonController)button).SendClicked(), indent); return;
                case ImageButton imageButton: Add(text, "button", Text(imageButton.Source), () => ((IButtonController)imageButton).SendClicked(), indent); return;
                case Label label:
                    // Formatted text is preferred over plain Text.
                    var said = Text(label.FormattedText?.ToString() ?? label.Text);
                    if (said.Length > 0) Add(text, Tapper(label) == null ? "text" : "tap", said, Tapper(label), indent);
                    return;
                case Switch sw: text.Append($"{indent}[switch {inputs.Count}] {(sw.IsToggled ? "on" : "off")}\n"); inputs.Add(sw); return;
                case CheckBox box: text.Append($"{indent}[checkbox {inputs.Count}] {(box.IsChecked ? "checked" : "not checked")}\n"); inputs.Add(box); return;
                case InputView input: text.Append($"{indent}[entry {inputs.Count}] {(input as Entry)?.Placeholder}: {Text((input as Entry)?.Text ?? (input as Editor)?.Text)}\n"); inputs.Add(input); return;
                case Picker picker: text.Append($"{indent}[picker {inputs.Count}] {picker.Title}: {picker.SelectedItem} of {string.Join(", ", picker.Items)}\n"); inputs.Add(picker); return;
                case WebView web: text.Append($"{indent}[web] {(web.Source as UrlWebViewSource)?.Url ?? "html"}\n"); return;
                // An image is listed only when something tappable holds it.
                case Image image: if (Tapper(image) != null) Add(text, "tap", Text(image.Source), Tapper(image), indent); return;
                case ListView list: DumpList(list, text, more); return;
                case ItemsView itemsView: DumpItems(itemsView, text, more); return;
            }
            // A non-layout view with a tap handler is listed by its type name, and its children
            // are still walked. A tappable layout is not listed itself; the labels and images
            // inside it reach its recognizer through Tapper's walk up.
            if (element is View view && !(view is Layout) && Tapper(view) != null) Add(text, "tap", view.GetType().Name, Tapper(view), indent);
            // Logical children are walked one level deeper, in their own order.
            foreach (var child in ((IElementController)element).LogicalChildren) Dump(child, text, more);
        }

        void DumpList(ListView list, StringBuilder text, string indent)
        {
            if (list is DLToolkit.Forms.Controls.FlowListView flow)
            {
                // A flow list is listed from FlowItemsSource through its column template, and each
                // item is picked with flow.Tap.
                foreach (var item in flow.FlowItemsSource ?? new object[0])
                    DumpItem(item, flow.FlowColumnTemplate, text, indent, () => flow.Tap(item));
                return;
            }
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int i = 0; i < cells.Count; i++)
            {
                // The loop variable is copied so that each closure taps its own row. Without the
                // copy, every action would see the final value of i, which equals the cell count.
                int index = i;
                var cell = cells[i];
                text.Append($"{indent}#{items.Count} ");
                items.Add(() => list.NotifyRowTapped(index, cell));
                // A TextCell shows text and detail, a ViewCell has its view walked, and any other
                // cell prints its binding context.
                if (cell is TextCell textCell) text.Append(Text(textCell.Text) + " " + Text(textCell.Detail) + "\n");
                else if (cell is ViewCell viewCell) { text.Append("\n"); Dump(viewCell.View, text, indent + "  "); }
                else text.Append(Text(cell.BindingContext) + "\n");
            }
        }

        void DumpItems(ItemsView view, StringBuilder text, string indent)
        {
            foreach (var item in view.ItemsSource ?? new object[0])
                DumpItem(item, view.ItemTemplate, text, indent, () =>
                {
                    // Picking sets SelectedItem, or CurrentItem for a CarouselView. For any other
                    // ItemsView the pick does nothing.
                    if (view is SelectableItemsView selectable) selectable.SelectedItem = item;
                    else if (view is CarouselView carousel) carousel.CurrentItem = item;
                });
        }

        void DumpItem(object item, DataTemplate template, StringBuilder text, string indent, Action pick)
        {
            text.Append($"{indent}#{items.Count} ");
            items.Add(pick);
            // A template selector is resolved per item with a null container.
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, null);
            // A new view is created from the template for each listing. What is dumped, and what
            // its taps reach, is this copy bound to the item, not the view on screen.
            var content = template?.CreateContent();
            if (content is ViewCell cell) content = cell.View;
            // Without a template, or with content that is not a View, the item's ToString is
            // printed instead.
            if (content is View shown) { shown.BindingContext = item; text.Append("\n"); Dump(shown, text, indent + "  "); }
            else text.Append(Text(item) + "\n");
        }

        /// <summary>
        /// Both members are looked up once, including non-public ones. Appear sets
        /// IsPlatformEnabled, and Tapper invokes SendTapped.
        /// </summary>
        static readonly PropertyInfo platformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        static readonly MethodInfo sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        /// <summary>What a tap on the view does: the tap recognizer on it or on the nearest view holding it.</summary>
        static Action Tapper(View view)
        {
            // Climbs from the view through parents while they are Views, so it stops at the page.
            // For example, a label inside a Grid that has a TapGestureRecognizer gets the Grid's
            // recognizer, invoked with the Grid as the sender.
            for (Element at = view; at is View holder; at = at.Parent)
            {
                var tap = holder.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null) return () => sendTapped.Invoke(tap, new object[] { holder });
            }
            return null;
        }

        /// <summary>
        /// Only the server is released; the pages and MessagingCenter subscriptions are left as
        /// they are.
        /// </summary>
        public void Dispose() => server?.Dispose();
    }
}
