/*
 * Extends ComboBox so that, unless UsualBehaviour is set, the user can type several
 * comma-separated entries and pick completions from a popup list (ToolTipForm) shown just under
 * the box. Each key press works out the entry under the caret, filters Items by that prefix, and
 * leaves out entries already in the text. The popup is shown when two or more candidates remain,
 * and a choice from it is spliced into the text in place of the entry under the caret. While the
 * popup is open, a 100 ms timer and a thread mouse hook close it if the box moves, loses focus, or
 * sees a click outside the popup. With UsualBehaviour set, only Enter and Escape get extra
 * handling and everything else stays ordinary combo behaviour; ComboTextBox wraps the combo's
 * child edit window for as long as the handle exists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Timers;
using com.bravoro.zendetro.util;
using Timer = System.Timers.Timer;

namespace com.bravoro.zendetro.gui.element
{
    /// <summary>
    /// Keeps selection, a list of accepted entries; GetNearestMatch and HideToolTip leave these
    /// entries out, and OnSelectedIndexChanged and SetSelectedItems clear the list.
    /// </summary>
    public class AdvancedComboBox : ComboBox
    {
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int ShowWindow(IntPtr hWnd, short cmdShow);
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int SetWindowPos(IntPtr hWnd, IntPtr hWndAfter, int X, int Y, int Width, int Height, uint flags);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int SetWindowsHookEx(int idHook,
            HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int CallNextHookEx(int idHook, int nCode,
            IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// SW_SHOWNOACTIVATE and SWP_NOACTIVATE show or place the popup without taking focus from
        /// the box, and HWND_TOPMOST keeps it above other windows; WH_MOUSE selects a mouse hook.
        /// </summary>
        private const int SW_SHOWNOACTIVATE = 4;
        private const int SWP_NOACTIVATE = 0x0010;
        private const int HWND_TOPMOST = -1;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_SETCURSOR = 0x0020;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_WINDOWPOSCHANGING = 0x0046;
        public const int WH_MOUSE = 7;

        /// <summary>
        /// Created in OnHandleCreated only when UsualBehaviour is off, and disposed in
        /// OnHandleDestroyed.
        /// </summary>
        private ComboTextBox comboTextBox;

        /// <summary>
        /// Returns Text unchanged when new items are allowed or UsualBehaviour is on. Otherwise it
        /// keeps only the comma-separated parts found in Items, where Contains compares strings
        /// exactly, and rejoins them. Example: Items {A, B} and Text "A,X,,B" give "A,B".
        /// </summary>
        public string CorrectedText
        {
            get
            {
                if (allowNewItem || UsualBehaviour)
                    return Text;
                string result = Text;
                // RemoveEmptyEntries drops the empty parts left by doubled, leading or trailing
                // commas.
                string[] curSel = result.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                result = "";
                for (int i = 0; i < curSel.Length; i++)
                    if (this.Items.Contains(curSel[i]))
                        result += curSel[i] + ",";

                // Removes the comma the loop adds after the last kept part; if nothing matched,
                // the result is "".
                result = result.TrimEnd(new char[] { ',' });
                return result;
            }
        }

        /// <summary>
        /// When true the box acts as a plain ComboBox: key presses skip the popup, and no
        /// ComboTextBox is made when the handle is created. The setter does not redo that handle
        /// step.
        /// </summary>
        public bool UsualBehaviour
        {
            get { return usualBehaviour; }
            set
            {
                usualBehaviour = value;
            }
        }

        /// <summary>
        /// Defaults to true. Lets SetText, SetSelectedItems and Enter in usual mode accept text not
        /// in Items, and makes CorrectedText return Text unfiltered.
        /// </summary>
        public bool AllowNewItem
        {
            get { return allowNewItem; }
            set
            {
                allowNewItem = value;
            }
        }

        /// <summary>
        /// Defaults to true. When true, a committed entry gets a trailing comma ready for the next
        /// one; when false, committing clears selection and upper-cases Text, and StoreCurrentText
        /// trims trailing commas.
        /// </summary>
        public bool AllowMultySelect
        {
            get { return allowMultySelect; }
            set
            {
                allowMultySelect = value;
            }
        }

        /// <summary>
        /// Matches the Win32 hook callback; the instance is held in hookproc while the hook is
        /// installed, which keeps the delegate alive for native code to call.
        /// </summary>
        public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        List<string> selection = new List<string>();
        /// <summary>
        /// Popup of completions; the constructor wires its ItemChanged and LostFocuse events to
        /// this box.
        /// </summary>
        ToolTipForm toolTip = new ToolTipForm();
        ToolTip mainToolTip = new ToolTip();
        private bool usualBehaviour;
        private bool allowNewItem = true;
        private bool allowMultySelect = true;
        private Label cover;
        /// <summary>
        /// Set while toolTip_ItemChanged rewrites Text, so that OnSelectedIndexChanged does not
        /// raise MultySelectChanged in between; the handler raises it once at the end.
        /// </summary>
        private bool skipChangeEvent;
        /// <summary>
        /// Screen position of the box recorded on the previous timer tick; Point.Empty means no
        /// reading has been taken yet.
        /// </summary>
        private Point oldPos = Point.Empty;
        private Point lastClickPoint = Point.Empty;

        public AdvancedComboBox()
            : base()
        {
            // Turns off the built-in completion so only the popup offers matches.
            this.AutoCompleteMode = AutoCompleteMode.None;
            toolTip.ItemChanged += new StringHandler(this.toolTip_ItemChanged);
            toolTip.LostFocuse += new StringHandler(this.toolTip_LostFocuse);

            cover = new Label();
            cover.BackColor = Color.FromKnownColor(KnownColor.Control);
            cover.Dock = DockStyle.Fill;
            cover.BringToFront();
            cover.Visible = false;
            cover.Font = new Font("Arial", 8.0f, FontStyle.Bold);
            cover.TextAlign = ContentAlignment.MiddleLeft;
            cover.ForeColor = Color.FromArgb(64, 64, 64);
            this.Controls.Add(cover);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (usualBehaviour)
            {
                // Enter tries an exact match in Items, then the upper-cased text, then an empty
                // text, and then, if new items are allowed, keeps the text upper-cased; each case
                // runs the selection-changed handling. Example: Items {"ABC"} and text "abc"
                // select "ABC".
                if (e.KeyCode == Keys.Return)
                {
                    if (this.Items.Contains(this.Text))
                    {
                        SelectedItem = Text;
                        this.SelectAll();
                        this.OnSelectedIndexChanged(null);
                    }
                    else if (this.Items.Contains(this.Text.ToUpper()))
                    {
                        SelectedItem = Text.ToUpper();
                        this.SelectAll();
                        this.OnSelectedIndexChanged(null);
                    }
                    else if (this.Text == "")
                        this.OnSelectedIndexChanged(null);
                    else if (allowNewItem)
                    {
                        this.Text = this.Text.ToUpper();
                        this.OnSelectedIndexChanged(null);
                    }
                    // With an EnterPress listener attached, the key is consumed here and
                    // base.OnKeyDown is skipped.
                    if (this.EnterPress != null)
                    {
                        this.EnterPress("");
                        return;
                    }
                }
                if (e.KeyCode == Keys.Escape)
                {
                    if (this.EscapePress != null)
                        this.EscapePress("");
                }
                base.OnKeyDown(e);
                return;
            }

            // In completion mode every handled key sets SuppressKeyPress, so no KeyPress follows
            // to insert a character or reopen the popup.
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    HideToolTip();
                    e.SuppressKeyPress = true;
                    if (EscapePress != null)
                        this.EscapePress("");
                    break;
                case Keys.Return:
                    // Enter commits the entry under the caret through the same path as typing a
                    // comma.
                    SetText(GetActiveText());
                    e.SuppressKeyPress = true;
                    break;
                case Keys.Down:
                    // keyPressed starts false and is set true by ShowToolTip and HideToolTip, so
                    // this hide runs only until the popup has first been shown or hidden.
                    if (!keyPressed)
                        HideToolTip();
                    toolTip.SelectNext();
                    e.SuppressKeyPress = true;
                    break;
                case Keys.Up:
                    if (!keyPressed)
                        HideToolTip();
                    toolTip.SelectPrevious();
                    e.SuppressKeyPress = true;
                    break;
            }
        }

        /// <summary>
        /// Runs before the character reaches the edit control, so GetUpdatedText inserts the
        /// character at the caret itself to see the entry as it is about to become.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (usualBehaviour)
                return;
            // Backspace is left to OnKeyUp, which reads the text after the deletion has been
            // applied.
            if (e.KeyChar == 8)
                return;

            // A comma commits the entry under the caret and is swallowed; in multi-select mode
            // SetText adds the separator itself.
            if (e.KeyChar == ',')
            {
                SetText(GetActiveText());
                e.Handled = true;
                return;
            }

            // Example: Text "AB,C" with the caret at 4 and key 'x' gives "AB,Cx", so the entry is
            // "Cx".
            string _str = GetUpdatedText(e);
            int _index = GetNearestMatch(_str);
            if (_index != -1)
                ShowToolTip(_str);
            else
                ShowToolTip(_str);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (usualBehaviour)
                return;
            // On key-up the deletion is already in Text, so the popup is refreshed for the entry
            // under the caret.
            if (e.KeyCode == Keys.Back)
                ShowToolTip(GetActiveText());
        }

        /// <summary>
        /// Carries the box text after the popup rewrites it, after a selection-index change, and
        /// after SetSelectedItems, which trims the outer commas first.
        /// </summary>
        public event StringHandler MultySelectChanged;

        private void RemoveLastSelectedItem()
        {
            selection.RemoveAt(selection.Count - 1);
            this.Text = this.Text.Substring(0, this.Text.LastIndexOf(','));
            SetMultySelectBuffer();
            if (MultySelectChanged != null)
                MultySelectChanged(this.Text);
        }
        private void RemoveLastSelectedItem(string _text)
        {
            SetMultySelectBuffer();
            if (MultySelectChanged != null)
                MultySelectChanged(this.Text);
        }
        private void SetMultySelectBuffer()
        {
            string buff = "";
            for (int i = 0; i < selection.Count; i++)
                buff += selection[i] + "\n";

            buff = buff.TrimEnd(new char[] { '\n' });
        }

        /// <summary>
        /// Does nothing for null or empty input. It goes on if the entry is a known item not yet in
        /// selection, or if new items are allowed. Multi-select appends a comma unless Text already
        /// ends in one and moves the caret to the end. Single-select clears selection, upper-cases
        /// Text and selects all of it. Either way the popup is closed.
        /// </summary>
        private void SetText(string _text)
        {
            if (string.IsNullOrEmpty(_text))
                return;
            if ((this.Items.Contains(_text) && !selection.Contains(_text)) || allowNewItem)
            {
                if (allowMultySelect)
                {
                    RemoveLastSelectedItem(_text);
                    // Callers pass a part of Text, and the guard above rejects an empty one, so
                    // Text has a last character to read.
                    if (this.Text[this.Text.Length - 1] != ',') this.Text += ",";
                    this.SelectionStart = this.Text.Length;
                }
                else
                {
                    selection.Clear();
                    this.Text = this.Text.ToUpper();
                    RemoveLastSelectedItem(_text.ToUpper());
                    SelectAll();
                }
                HideToolTip();
            }
        }

        /// <summary>
        /// Returns the comma-separated entry that holds the caret. With no comma it returns the
        /// whole text; with no comma at or after the caret, the part after the last comma;
        /// otherwise the part between the nearest comma before the caret and the next comma.
        /// Example: "AA,BB,CC" with the caret at 4 has its next comma at 5 and its earlier comma at
        /// 2, so it returns "BB".
        /// </summary>
        private string GetActiveText()
        {
            string _str = this.Text;
            if (!_str.Contains(","))
                return _str;
            int cursPos = _str.IndexOf(',', this.SelectionStart);
            if (cursPos == -1)
                return _str.Substring(_str.LastIndexOf(',') + 1, _str.Length - _str.LastIndexOf(',') - 1);
            else
            {
                int prev = -1;
                for (int i = this.SelectionStart - 1; i > 0; i--)
                {
                    if (_str[i] == ',')
                    {
                        prev = i;
                        break;
                    }
                }

                if (prev != -1)
                    return _str.Substring(prev + 1, cursPos - prev - 1);
                else
                    return _str.Substring(0, _str.IndexOf(','));
            }
        }

        /// <summary>
        /// Works like GetActiveText but on the text with the pending key inserted at
        /// SelectionStart. The backward scan therefore starts at the inserted character. Example:
        /// "AA,B" with the caret at 4 and key 'x' gives "AA,Bx" with no comma from 4 on, so the
        /// result is "Bx".
        /// </summary>
        private string GetUpdatedText(KeyPressEventArgs keyPress)
        {
            string _str = this.Text;
            _str = _str.Insert(this.SelectionStart, keyPress.KeyChar.ToString());

            string _text = "";
            if (!_str.Contains(","))
                _text = _str;
            else
            {
                int cursPos = _str.IndexOf(',', this.SelectionStart);
                if (cursPos == -1)
                    _text = _str.Substring(_str.LastIndexOf(',') + 1);
                else
                {
                    int prev = -1;
                    for (int i = this.SelectionStart; i > 0; i--)
                    {
                        if (_str[i] == ',')
                        {
                            prev = i;
                            break;
                        }
                    }

                    if (prev != -1)
                        _text = _str.Substring(prev + 1, cursPos - prev - 1);
                    else
                        _text = _str.Substring(0, cursPos);
                }
            }

            return _text;
        }

        /// <summary>
        /// Highlights the entry that contains the given position, or the whole text if there is no
        /// comma. Example: "AA,BB,CC" at 4 finds commas at 5 and 2, so it calls Select(3, 2) on
        /// "BB".
        /// </summary>
        public void SelectActiveItem(int selectionStart)
        {
            string _str = this.Text;
            if (!_str.Contains(","))
            {
                this.SelectAll();
                return;
            }
            int cursPos = _str.IndexOf(',', selectionStart);
            if (cursPos == -1)
                this.Select(_str.LastIndexOf(',') + 1, _str.Length - _str.LastIndexOf(',') - 1);
            else
            {
                int prev = -1;
                for (int i = selectionStart; i > 0; i--)
                {
                    if (_str[i] == ',')
                    {
                        prev = i;
                        break;
                    }
                }

                if (prev != -1)
                    this.Select(prev + 1, cursPos - prev - 1);
                else
                    this.Select(0, _str.IndexOf(','));
            }
        }

        /// <summary>
        /// Writes newText to Text; in single-select mode trailing commas are cut first, so "A,"
        /// becomes "A".
        /// </summary>
        private void StoreCurrentText(string newText)
        {
            string buff = "";
            buff += newText;
            if (!allowMultySelect)
                buff = buff.TrimEnd(new char[] { ',' });
            this.Text = buff;
        }

        /// <summary>
        /// FindString is ComboBox's case-insensitive prefix search and returns -1 when nothing
        /// matches. The loop then collects prefix matches not in selection, sorts them, and returns
        /// the Items index of the first. Example: Items {"Beta", "Bank", "Apple"} and "b" sort to
        /// Bank, Beta, so the result is 1.
        /// </summary>
        private int GetNearestMatch(string text)
        {
            int _index = FindString(text);
            if (_index == -1)
                return _index;

            List<string> matches = new List<string>();
            for (int i = 0; i < this.Items.Count; i++)
            {
                if (Items[i].ToString().StartsWith(text, StringComparison.OrdinalIgnoreCase) && !selection.Contains(Items[i].ToString()))
                    matches.Add(Items[i].ToString());
            }
            if (matches.Count == 0)
                return -1;

            matches.Sort();
            return Items.IndexOf(matches[0]);
        }

        private void ShowToolTip(string text)
        {
            // An empty entry only hides the window; the timer and hook stay as they are.
            if (text == "")
            {
                toolTip.Hide();
                return;
            }

            // Location is in the parent's client coordinates, so converting through Parent gives
            // the box's top-left corner on screen. The popup is placed one pixel above the box's
            // bottom edge, as wide as the box and 100 pixels tall.
            if (!toolTip.Visible)
                SetWindowPos(toolTip.Handle, (IntPtr) HWND_TOPMOST, this.Parent.PointToScreen(this.Location).X,
                    this.Parent.PointToScreen(this.Location).Y + this.Height - 1, this.Width, 100, SWP_NOACTIVATE);

            // Entries already typed in Text are left out, whether or not they are in selection.
            string[] alreadyContain = this.Text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> curSel = new List<string>(alreadyContain);
            List<string> tooltopItems = new List<string>();

            for (int i = 0; i < this.Items.Count; i++)
            {
                if (Items[i].ToString().StartsWith(text, StringComparison.OrdinalIgnoreCase) && !curSel.Contains(Items[i].ToString()))
                    tooltopItems.Add(Items[i].ToString());
            }

            // A single candidate is not offered. Example: Items {"Bank", "Beta"} with Text
            // "Bank,b" leaves only Beta, so the popup closes.
            if (tooltopItems.Count < 2)
            {
                HideToolTip();
                return;
            }

            tooltopItems.Sort();
            toolTip.SetItems(tooltopItems);

            // Mono's user32 has no ShowWindow, and its SetWindowPos leaves the popup where it is: the popup then
            // places and shows itself, and the focus it takes goes back to the box.
            if (!toolTip.Visible)
                try { ShowWindow(toolTip.Handle, SW_SHOWNOACTIVATE); }
                catch (EntryPointNotFoundException)
                {
                    toolTip.Bounds = new Rectangle(this.Parent.PointToScreen(new Point(Left, Bottom - 1)), new Size(Width, 100));
                    toolTip.Show();
                    Focus();
                }

            // Starts the 100 ms watch and the mouse hook; both calls do nothing if these are
            // already active.
            this.keyPressed = true;
            SetChangesTimer(true);
            SetMouseHook(true);
        }

        /// <summary>
        /// Stops the timer and hook, hides the popup, and then refills it, sorted, with every item
        /// not in selection.
        /// </summary>
        private void HideToolTip()
        {
            this.keyPressed = true;
            SetChangesTimer(false);
            SetMouseHook(false);
            toolTip.Hide();
            List<string> list = new List<string>();
            for (int i = 0; i < this.Items.Count; i++)
            {
                if (!selection.Contains(Items[i].ToString()))
                    list.Add(Items[i].ToString());
            }
            list.Sort();
            toolTip.SetItems(list);
        }

        /// <summary>
        /// Replaces the entry under the caret with the chosen item and keeps the entries around it.
        /// Example: "AA,B,CC" with the caret at 4 finds commas at 4 and 2, so it builds "AA," +
        /// "BB" + ",CC"; SelectActiveItem(4) then highlights "BB".
        /// </summary>
        private void toolTip_ItemChanged(string item)
        {
            try
            {
                skipChangeEvent = true;
                // Captured before StoreCurrentText replaces Text, and later used to highlight the
                // new entry.
                int selectionStart = this.SelectionStart;

                string _text = "";
                string _editableText = this.Text;
                if (!this.Text.Contains(","))
                    _text = item;
                else
                {
                    int cursPos = _editableText.IndexOf(',', this.SelectionStart);
                    if (cursPos == -1)
                        _text = _editableText.Substring(0, _editableText.LastIndexOf(',') + 1) + item;
                    else
                    {
                        int prev = -1;
                        for (int i = this.SelectionStart - 1; i > 0; i--)
                        {
                            if (_editableText[i] == ',')
                            {
                                prev = i;
                                break;
                            }
                        }

                        if (prev != -1)
                            _text = _editableText.Substring(0, prev + 1) + item + _editableText.Substring(cursPos);
                        else
                            _text = item + _editableText.Substring(_editableText.IndexOf(','));
                    }
                }

                StoreCurrentText(_text);

                SelectActiveItem(selectionStart);
                skipChangeEvent = false;
                if (MultySelectChanged != null)
                    MultySelectChanged(this.Text);
            }
            catch { skipChangeEvent = false; }
        }

        private void toolTip_LostFocuse(string item)
        {
            this.Focus();
        }

        /// <summary>
        /// Reports the change through MultySelectChanged with the whole text; in completion mode
        /// selection is cleared first.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!usualBehaviour)
                selection.Clear();
            if (MultySelectChanged != null && !skipChangeEvent)
                MultySelectChanged(this.Text);
        }

        protected override void OnLeave(EventArgs e)
        {
            if (!usualBehaviour)
                HideToolTip();
            base.OnLeave(e);
        }

        /// <summary>
        /// Runs after base creation because the wrapper looks up the child window of the new
        /// handle.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!usualBehaviour)
                try
                {
                    comboTextBox = new ComboTextBox(this);
                }
                // Without user32 (Mono) there is no child edit window to wrap; the wrapper only
                // passes its messages through.
                catch (TypeLoadException) { }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Releases the wrapper before base handling, while the combo's handle still exists.
            if (comboTextBox != null)
                comboTextBox.Dispose();
            comboTextBox = null;

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// System.Timers.Timer, whose Elapsed runs on a thread-pool thread; it exists only while
        /// the popup is up and is null otherwise.
        /// </summary>
        private Timer changesTimer;
        /// <summary>
        /// True creates and starts the timer if there is none; false stops, closes and drops it and
        /// clears oldPos, so the next watch starts with a fresh reading.
        /// </summary>
        private void SetChangesTimer(bool state)
        {
            if (state == true)
            {
                if (changesTimer == null)
                {
                    changesTimer = new Timer(100);
                    changesTimer.Elapsed += new ElapsedEventHandler(changesTimer_Elapsed);
                    changesTimer.Start();
                }
            }
            else
            {
                if (changesTimer != null)
                {
                    changesTimer.Stop();
                    changesTimer.Close();
                    changesTimer = null;
                    oldPos = Point.Empty;
                }
            }
        }
        private delegate void TimerElapsedHandler(object sender, ElapsedEventArgs e);
        /// <summary>
        /// Moves itself onto the popup's UI thread through BeginInvoke, then hides the popup if the
        /// box moved since the last tick or lost focus. The first tick only records the position;
        /// for example, a box moved from (100,200) to (100,250) between ticks closes the popup.
        /// </summary>
        private void changesTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (toolTip == null)
                return;

            if (toolTip.InvokeRequired)
            {
                toolTip.BeginInvoke(new TimerElapsedHandler(changesTimer_Elapsed), new object[] { sender, e });
                return;
            }
            if (oldPos != Point.Empty)
            {
                if (oldPos != this.Parent.PointToScreen(this.Location))
                {
                    HideToolTip();
                    return;
                }
            }

            if (!this.Focused)
            {
                HideToolTip();
                return;
            }

            oldPos = this.Parent.PointToScreen(this.Location);
        }

        /// <summary>
        /// Calls the non-public Control.GetState through reflection with the flag value 2; returns
        /// false if that method is not found.
        /// </summary>
        private bool IsMenuMode(Control control)
        {
            Type t = typeof(Control);
            var method = t.GetMethod("GetState", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (method == null) return false;
            return (bool)method.Invoke(control, new object[] { 2 });
        }
        /// <summary>
        /// Set true by ShowToolTip and HideToolTip and read by the Up and Down keys.
        /// </summary>
        private bool keyPressed = false;

        #region MouseHook
        /// <summary>
        /// Static, so every AdvancedComboBox shares one hook handle; 0 means no hook is installed.
        /// </summary>
        private static int hookStr;                        //Hook句柄
        private HookProc hookproc;

        /// <summary>
        /// Installs a WH_MOUSE hook limited to the current thread, whose native id
        /// AppDomain.GetCurrentThreadId supplies, and only when hookproc is null. Removing the hook
        /// resets both fields.
        /// </summary>
        private void SetMouseHook(bool state)
        {
            if (state == true)
            {
                if (hookproc == null)
                {
                    hookproc = new HookProc(MouseHookProc);
                    // Mono's user32 has no hooks: the popup then goes without one.
                    try { hookStr = SetWindowsHookEx(WH_MOUSE,
                          hookproc, IntPtr.Zero, AppDomain.GetCurrentThreadId()); } catch (EntryPointNotFoundException) { return; }
                    if (hookStr == 0)
                    {
                        MessageBox.Show("SetWindowsHookEx Failed");
                        return;
                    }
                }
            }
            else
            {
                if (hookStr != 0)
                {
                    bool ret = UnhookWindowsHookEx(hookStr);
                    // On failure hookStr and hookproc are kept as they are.
                    if (ret == false)
                    {
                        MessageBox.Show("UnhookWindowsHookEx Failed");
                        return;
                    }
                    hookStr = 0;
                    hookproc = null;
                }
            }
        }

        //全局的事件结构信息
        [StructLayout(LayoutKind.Sequential)]
        public class POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class MouseHookStruct
        {
            public POINT CursorPosition;
            public int WindowHandle;
            public int wHitTestCode;
            public int dwExtraInfo;
        }

        public int MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            //Marshall the data from the callback.
            MouseHookStruct MyMouseHookStruct =
              (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));

            //捕获鼠标消息
            if (nCode < 0)
            {
                // The hook contract requires negative codes to go straight to the next hook.
                return CallNextHookEx(hookStr, nCode, wParam, lParam);
            }
            //根据不同的鼠标消息进行处理
            if (wParam.ToInt32() == WM_LBUTTONDOWN) //鼠标点击
            {
                // A click outside the popup closes it; the click itself is always passed on.
                if (!toolTip.Bounds.Contains(new Point(MyMouseHookStruct.CursorPosition.x, MyMouseHookStruct.CursorPosition.y)))
                    HideToolTip();
            }
            return CallNextHookEx(hookStr, nCode, wParam, lParam);
        }
        #endregion

        /// <summary>
        /// Splits on commas, keeping empty parts, and keeps the parts that are in Items, or all of
        /// them if new items are allowed. Multi-select joins them with a trailing comma;
        /// single-select keeps the first. Example: Items {A, B} with new items off turns "A,X,B"
        /// into Text "A,B," and raises the event with "A,B".
        /// </summary>
        public void SetSelectedItems(string items)
        {
            string[] _items = items.Split(new char[] { ',' });
            selection.Clear();
            for (int i = 0; i < _items.Length; i++)
            {
                if (this.Items.Contains(_items[i]) || allowNewItem)
                {
                    this.SelectedIndex = -1;
                    selection.Add(_items[i]);
                }
            }
            if (allowMultySelect)
            {
                string buf = "";
                for (int i = 0; i < selection.Count; i++)
                    buf += selection[i] + ",";
                selection.Clear();
                StoreCurrentText(buf);
            }
            else
                StoreCurrentText(selection.Count > 0 ? selection[0] : "");
            if (MultySelectChanged != null && !usualBehaviour)
                MultySelectChanged(this.Text.Trim(new char[] { ',' }));
        }

        public void SelectFirstItem()
        {
            if (this.Items.Count > 0)
                this.SelectedIndex = 0;
        }

        /// <summary>
        /// Raised with "" on Escape in both modes.
        /// </summary>
        public event StringHandler EscapePress;

        /// <summary>
        /// Raised with "" on Enter only when UsualBehaviour is on.
        /// </summary>
        public event StringHandler EnterPress;
    }

    /// <summary>
    /// Attaches NativeWindow to the combo's first child window; WndProc hands every message to the
    /// default handling, and Dispose detaches again.
    /// </summary>
    public class ComboTextBox : NativeWindow, IDisposable
    {
        private const int GW_CHILD = 5;
        private const int EM_CANUNDO = 198;
        private const int EM_UNDO = 199;
        private const int WM_UNDO = 0x0304;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_WINDOWPOSCHANGING = 0x0046;
        private const int WM_LBUTTONDBLCLK = 0x0203;

        private IntPtr childhWnd = IntPtr.Zero;
        private AdvancedComboBox hostComboBox = null;

        [DllImport("user32", EntryPoint = "GetWindow")]
        private static extern IntPtr GetWindow(IntPtr hWnd, int p1);

        public ComboTextBox(AdvancedComboBox comboBox)
            : base()
        {
            hostComboBox = comboBox;
            childhWnd = GetWindow(comboBox.Handle, GW_CHILD);
            base.AssignHandle(childhWnd);
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// ReleaseHandle detaches from the edit window without destroying it, and the link to the
        /// host is dropped.
        /// </summary>
        public void Dispose()
        {
            base.ReleaseHandle();
            childhWnd = IntPtr.Zero;
            hostComboBox = null;
        }

        #endregion
    }
}
