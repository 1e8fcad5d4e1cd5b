/*
 * Attaches an ICommand to WPF controls through XAML attached properties and runs it when the
 * control's own event fires: selection change for a Selector, value change for a RangeBase, a
 * click for a ButtonBase, and focus loss for a TextBox. Setting the Command property hooks that
 * event and the command's CanExecuteChanged, and records the control in a static table of weak
 * references. Each entry carries a flag that pauses that one control. Every handler first checks
 * MonetEngine.AllCommandsPaused, then the control's own flag, then builds a parameter and a route
 * target and executes. AutoPauseCommand wraps the global pause and resume in a disposable scope.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using MonetEngine;

namespace PAShell.Commands
{
    public static class CommandLink
    {
        /// <summary>
        /// Registered with a change callback, so assigning or replacing the command in XAML or
        /// through SetCommand rewires the control's event handlers.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(CommandLink),
            new PropertyMetadata(null, CommandPropertyChanged)
            );

        /// <summary>
        /// When left null, GetParam falls back to the control's current state, so setting this
        /// fixes the parameter whatever the user picks.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(CommandLink));

        /// <summary>
        /// Optional element where a RoutedCommand starts its route; when unset, the control itself
        /// is used.
        /// </summary>
        public static readonly DependencyProperty CommandTargetProperty =
            DependencyProperty.RegisterAttached("CommandTarget", typeof(IInputElement), typeof(CommandLink));

        /// <summary>
        /// Each key is a weak reference to a linked control, so the table does not keep closed
        /// panels alive. The value is true while PauseCommand has paused that control.
        /// WeakReference compares by identity, so lookups go through GetWeakRef rather than the
        /// dictionary's hashing.
        /// </summary>
        private static Dictionary<WeakReference, bool> Dict { get; set; }
        /// <summary>
        /// One shared delegate instance, so the -= in CommandPropertyChanged removes exactly the
        /// handler the += added.
        /// </summary>
        private static EventHandler CanExecuteChangedHandler { get; set; }

        static CommandLink()
        {
            Dict = new Dictionary<WeakReference, bool>();
            CanExecuteChangedHandler = new EventHandler(CanExecuteChanged);
        }

        private static void CommandPropertyChanged(
           DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Skips wiring on a design surface, so the designer never runs commands or touches
            // engine state.
            if (DesignerProperties.GetIsInDesignMode(d))
            {
                return;
            }

            // Each branch unhooks the old command before hooking the new one. Replacing a command
            // therefore leaves one event subscription and one table entry, not two.
            if (d is Selector)
            {
                Selector control = d as Selector;
                if (e.OldValue != null)
                {
                    ICommand command = e.OldValue as ICommand;
                    // A new delegate over the same static method equals the one that was added, so
                    // this removal works without storing the original.
                    control.SelectionChanged -= new SelectionChangedEventHandler(SelectionChanged);
                    command.CanExecuteChanged -= CanExecuteChangedHandler;

                    RemoveElement(control);
                }
                if (e.NewValue != null)
                {
                    ICommand command = e.NewValue as ICommand;
                    control.SelectionChanged += new SelectionChangedEventHandler(SelectionChanged);
                    command.CanExecuteChanged += CanExecuteChangedHandler;

                    AddElement(control);
                }
            }
            else if (d is RangeBase)
            {
                RangeBase control = d as RangeBase;
                if (e.OldValue != null)
                {
                    ICommand command = e.OldValue as ICommand;
                    control.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(ValueChanged);
                    command.CanExecuteChanged -= CanExecuteChangedHandler;

                    RemoveElement(control);
                }
                if (e.NewValue != null)
                {
                    ICommand command = e.NewValue as ICommand;
                    control.ValueChanged += new RoutedPropertyChangedEventHandler<double>(ValueChanged);
                    command.CanExecuteChanged += CanExecuteChangedHandler;

                    AddElement(control);
                }
            }
            else if (d is ButtonBase)
            {
                ButtonBase control = d as ButtonBase;
                if (e.OldValue != null)
                {
                    ICommand command = e.OldValue as ICommand;
                    control.Click -= new RoutedEventHandler(Clicked);
                    command.CanExecuteChanged -= CanExecuteChangedHandler;

                    RemoveElement(control);
                }
                if (e.NewValue != null)
                {
                    ICommand command = e.NewValue as ICommand;
                    control.Click += new RoutedEventHandler(Clicked);
                    command.CanExecuteChanged += CanExecuteChangedHandler;

                    AddElement(control);
                }
            }
            else if (d is TextBox)
            {
                TextBox control = d as TextBox;
                if (e.OldValue != null)
                {
                    ICommand command = e.OldValue as ICommand;
                    control.LostFocus -= new RoutedEventHandler(FocusLost);
                    command.CanExecuteChanged -= CanExecuteChangedHandler;

                    RemoveElement(control);
                }
                if (e.NewValue != null)
                {
                    ICommand command = e.NewValue as ICommand;
                    control.LostFocus += new RoutedEventHandler(FocusLost);
                    command.CanExecuteChanged += CanExecuteChangedHandler;

                    AddElement(control);
                }
            }
            else
            {
                // Any other element type fails as soon as the property is set, which is usually
                // while the XAML loads.
                throw new NotSupportedException(
                    "CommandLink can only be used on TextBox, Selector, RangeBase and ButtonBase derived classes.");
            }
        }

        /// <summary>
        /// Adds an entry only when no live entry already points at the element, so a second binding
        /// creates no duplicate key. A new entry starts unpaused.
        /// </summary>
        private static void AddElement(UIElement el)
        {
            WeakReference wr = GetWeakRef(el);
            if (wr == null)
            {
                wr = new WeakReference(el);
                Dict[wr] = false;
            }
        }

        /// <summary>
        /// Dropping the entry also drops any pause flag the element had.
        /// </summary>
        private static void RemoveElement(UIElement el)
        {
            WeakReference wr = GetWeakRef(el);
            if (wr != null)
            {
                Dict.Remove(wr);
            }
        }

        /// <summary>
        /// Returns the explicit CommandParameter if one is set. Otherwise it returns the control's
        /// current state: the selected item, the numeric Value as a boxed double, the toggle's
        /// nullable IsChecked, or the Text. A ButtonBase that is not a ToggleButton gets null.
        /// </summary>
        private static object GetParam(UIElement el)
        {
            object o = el.GetValue(CommandParameterProperty);

            if (o == null)
            {
                if (el is Selector)
                {
                    o = (el as Selector).SelectedItem;
                }
                else if (el is RangeBase)
                {
                    o = (el as RangeBase).Value;
                }
                else if (el is ToggleButton)
                {
                    o = (el as ToggleButton).IsChecked;
                }
                else if (el is TextBox)
                {
                    o = (el as TextBox).Text;
                }
            }

            return o;
        }

        private static IInputElement GetRouteStartElement(UIElement el)
        {
            IInputElement element = el.GetValue(CommandTargetProperty) as IInputElement;
            if (element == null)
            {
                element = el;
            }
            return element;
        }

        /// <summary>
        /// Linear scan that returns the live reference whose Target is this element. As a side
        /// effect it purges references whose targets were collected. Dead keys are gathered first
        /// and removed after the loop, because a Dictionary cannot change while its keys are
        /// enumerated. The scan stops at a match, so dead keys after it stay until a later call.
        /// </summary>
        private static WeakReference GetWeakRef(UIElement el)
        {
            WeakReference wr = null;
            List<WeakReference> delList = new List<WeakReference>();

            foreach (WeakReference curRef in Dict.Keys)
            {
                if (curRef.IsAlive)
                {
                    if (curRef.Target == el)
                    {
                        wr = curRef;
                        break;
                    }
                    continue;
                }

                delList.Add(curRef);
            }

            foreach (WeakReference curRef in delList)
            {
                Dict.Remove(curRef);
            }

            return wr;
        }

        /// <summary>
        /// Any linked command raising CanExecuteChanged re-evaluates every live linked control, not
        /// only those bound to the sender. Each control's IsEnabled is set from its own command's
        /// CanExecute, using the same parameter and target that execution would use.
        /// </summary>
        private static void CanExecuteChanged(object sender, EventArgs e)
        {
            foreach (WeakReference wr in Dict.Keys)
            {
                UIElement el = wr.Target as UIElement;
                if (el != null)
                {
                    ICommand command = el.GetValue(CommandProperty) as ICommand;
                    object param = GetParam(el);
                    IInputElement element = GetRouteStartElement(el);
                    if (element == null)
                        element = el;

                    if (command != null)
                    {
                        // A RoutedCommand takes a target, from which it finds a CommandBinding
                        // along the element tree; other commands take only the parameter.
                        if (command is RoutedCommand)
                        {
                            RoutedCommand routed = command as RoutedCommand;
                            el.IsEnabled = routed.CanExecute(param, element);
                        }
                        else
                        {
                            el.IsEnabled = command.CanExecute(param);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the command for the new selection unless commands are paused globally or this
        /// control is paused. A control missing from the table (wr null) also does nothing.
        /// </summary>
        private static void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!MonetEngine.MonetEngine.AllCommandsPaused)
            {
                Selector el = sender as Selector;

                WeakReference wr = GetWeakRef(el);
                if (wr != null && Dict[wr] == false)
                {
                    ICommand command = el.GetValue(CommandProperty) as ICommand;
                    object param = GetParam(el);
                    IInputElement element = GetRouteStartElement(el);

                    if (command != null)
                    {
                        if (command is RoutedCommand)
                        {
                            RoutedCommand routed = command as RoutedCommand;
                            routed.Execute(param, element);
                        }
                        else
                        {
                            command.Execute(param);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fires on every change of Value, including changes made from code. Code that sets a
        /// linked slider must pause it first, or the command runs.
        /// </summary>
        private static void ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!MonetEngine.MonetEngine.AllCommandsPaused)
            {
                RangeBase el = sender as RangeBase;

                WeakReference wr = GetWeakRef(el);
                if (wr != null && Dict[wr] == false)
                {
                    ICommand command = el.GetValue(CommandProperty) as ICommand;
                    object param = GetParam(el);
                    IInputElement element = GetRouteStartElement(el);

                    if (command != null)
                    {
                        if (command is RoutedCommand)
                        {
                            RoutedCommand routed = command as RoutedCommand;
                            routed.Execute(param, element);
                        }
                        else
                        {
                            command.Execute(param);
                        }
                    }
                }
            }
        }

        private static void Clicked(object sender, RoutedEventArgs e)
        {
            if (!MonetEngine.MonetEngine.AllCommandsPaused)
            {
                ButtonBase el = sender as ButtonBase;

                WeakReference wr = GetWeakRef(el);
                if (wr != null && Dict[wr] == false)
                {
                    ICommand command = el.GetValue(CommandProperty) as ICommand;
                    object param = GetParam(el);
                    IInputElement element = GetRouteStartElement(el);

                    if (command != null)
                    {
                        if (command is RoutedCommand)
                        {
                            RoutedCommand routed = command as RoutedCommand;
                            routed.Execute(param, element);
                        }
                        else
                        {
                            command.Execute(param);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the TextBox loses focus rather than on each keystroke, passing the whole Text
        /// as the parameter.
        /// </summary>
        private static void FocusLost(object sender, RoutedEventArgs e)
        {
            if (!MonetEngine.MonetEngine.AllCommandsPaused)
            {
                TextBox el = sender as TextBox;

                WeakReference wr = GetWeakRef(el);
                if (wr != null && Dict[wr] == false)
                {
                    ICommand command = el.GetValue(CommandProperty) as ICommand;
                    object param = GetParam(el);
                    IInputElement element = GetRouteStartElement(el);

                    if (command != null)
                    {
                        if (command is RoutedCommand)
                        {
                            RoutedCommand routed = command as RoutedCommand;
                            routed.Execute(param, element);
                        }
                        else
                        {
                            command.Execute(param);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Setting through this accessor triggers CommandPropertyChanged, just as a XAML assignment
        /// does.
        /// </summary>
        public static void SetCommand(DependencyObject obj, ICommand cmd)
        {
            obj.SetValue(CommandProperty, cmd);
        }

        public static ICommand GetCommand(DependencyObject obj)
        {
            return obj.GetValue(CommandProperty) as ICommand;
        }

        public static void SetCommandParameter(DependencyObject obj, object param)
        {
            obj.SetValue(CommandParameterProperty, param);
        }

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        public static void SetCommandTarget(DependencyObject obj, IInputElement element)
        {
            obj.SetValue(CommandTargetProperty, element);
        }

        public static IInputElement GetCommandTarget(DependencyObject obj)
        {
            return obj.GetValue(CommandTargetProperty) as IInputElement;
        }

        /// <summary>
        /// Marks a linked control so its handlers skip execution; CanExecuteChanged still updates
        /// its IsEnabled. A control that was never linked is ignored.
        /// </summary>
        public static void PauseCommand(UIElement el)
        {
            WeakReference wr = GetWeakRef(el);
            if (wr != null)
            {
                if (Dict.ContainsKey(wr))
                {
                    Dict[wr] = true;
                }
            }
        }

        /// <summary>
        /// Clears the flag. Pauses are not counted, so one resume undoes any number of PauseCommand
        /// calls.
        /// </summary>
        public static void ResumeCommand(UIElement el)
        {
            WeakReference wr = GetWeakRef(el);
            if (wr != null)
            {
                if (Dict.ContainsKey(wr))
                {
                    Dict[wr] = false;
                }
            }
        }

        /// <summary>
        /// Hands off to the engine. The handlers read MonetEngine.AllCommandsPaused for the global
        /// state, separately from the per-control flags.
        /// </summary>
        public static void PauseAllCommands()
        {
            MonetEngine.MonetEngine.PauseAllCommands();
        }

        public static void ResumeAllCommands()
        {
            MonetEngine.MonetEngine.ResumeAllCommands();
        }
    }

    /// <summary>
    /// Scope object: construction pauses all commands and Dispose resumes them, so a using block
    /// brackets code that sets control values. Only an explicit Dispose resumes. If the object is
    /// finalized instead, disposing is false and commands stay paused.
    /// </summary>
    public class AutoPauseCommand : IDisposable
    {
        private bool disposed;

        public AutoPauseCommand() 
        {
            CommandLink.PauseAllCommands();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Resume happens only on the explicit path. The disposed flag makes a second
                // Dispose a no-op, so it cannot resume twice.
                if (disposing)
                {
                    CommandLink.ResumeAllCommands();
                }

                this.disposed = true;
            }
        }

        ~AutoPauseCommand()
        {
            Dispose(false);
        }
    }
}
