/*
 * Keeps back and forward history for category navigation and exposes it through two routed
 * commands. Navigate records a move by pushing the current category onto the back stack and
 * clearing the forward stack. The back and forward command handlers move the current category
 * between the two stacks. Every change, recorded or not, raises CustomChangingCategory with the
 * new item before CurrentCategory is updated, so handlers still see the old value through the
 * property.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using MonetData.Enum;

namespace PAShell.Helper
{
    /// <summary>
    /// 对左侧的导航链接进行一些处理
    /// </summary>
    public class CategoryNavigationHelper
    {
        public delegate void ChangeCategoryDelegate(ContentBroswer.Core.CategoryItem item);
        public static RoutedCommand BrowseTemplateForwardCommand { get; private set; }
        public static RoutedCommand BrowseTemplateBackwardCommand { get; private set; }
        public event ChangeCategoryDelegate CustomChangingCategory;

        /// <summary>
        /// The commands are static, so every instance shares them; each instance binds its own
        /// handlers on its own command target.
        /// </summary>
        static CategoryNavigationHelper()
        {
            BrowseTemplateForwardCommand = new RoutedCommand("BrowseTemplateForwardCommand", typeof(ApplicationCommands));
            BrowseTemplateBackwardCommand = new RoutedCommand("BrowseTemplateBackwardCommand", typeof(ApplicationCommands));
        }

        //种类前进历史
        private System.Collections.Generic.Stack<ContentBroswer.Core.CategoryItem> _forwardHistory = new Stack<ContentBroswer.Core.CategoryItem>();
        //种类后退历史
        private System.Collections.Generic.Stack<ContentBroswer.Core.CategoryItem> _backwardHistory = new Stack<ContentBroswer.Core.CategoryItem>();
        /// <summary>
        /// Set by SetHomeCategory and after each move; until one of those runs it is null, and a
        /// first recorded Navigate pushes that null onto the back stack.
        /// </summary>
        private ContentBroswer.Core.CategoryItem _currentCategory = null;
        private ContentControl _commandTarget;

        public CategoryNavigationHelper(ContentControl commandTarget)
        {
            _commandTarget = commandTarget;
            AddCommandBinding(BrowseTemplateForwardCommand, BrowseTemplateForwardCommand_CanExecute, BrowseTemplateForwardCommand_Executed);
            AddCommandBinding(BrowseTemplateBackwardCommand, BrowseTemplateBackwardCommand_CanExecute, BrowseTemplateBackwardCommand_Executed);
        }

        public ContentBroswer.Core.CategoryItem CurrentCategory
        {
            get { return _currentCategory; }
        }

        public void SetHomeCategory(ContentBroswer.Core.CategoryItem homeCate)
        {
            this._currentCategory = homeCate;
        }

        /// <summary>
        /// With record set to false the stacks are left untouched, so the move cannot be undone
        /// with Back. Example: with home A, Navigate(B) then Navigate(C) leaves B on top of A in
        /// the back stack; Back then pushes C onto the forward stack and makes B current, and
        /// Forward pops C again.
        /// </summary>
        public void Navigate(ContentBroswer.Core.CategoryItem toCategory, bool record = true)
        {
            if (record)
            {
                _forwardHistory.Clear();
                _backwardHistory.Push(_currentCategory);
            }
            if (CustomChangingCategory != null)
            {
                CustomChangingCategory(toCategory);
            }
            _currentCategory = toCategory;
        }

        private void AddCommandBinding(ICommand command,
                                       CanExecuteRoutedEventHandler canExecute,
                                       ExecutedRoutedEventHandler executed)
        {
            _commandTarget.CommandBindings.Add(
                new CommandBinding(command, executed, canExecute));
        }

        private void BrowseTemplateForwardCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Marking the query handled stops it from routing further, so this instance alone
            // decides whether Forward is enabled.
            e.CanExecute = _forwardHistory.Count != 0;
            e.Handled = true;
        }

        private void BrowseTemplateForwardCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Returns early if the command runs with empty history, since Pop on an empty stack
            // would throw.
            if (_forwardHistory.Count == 0) { return; }
            _backwardHistory.Push(_currentCategory);

            ContentBroswer.Core.CategoryItem category = _forwardHistory.Pop();
            if (CustomChangingCategory != null)
            {
               CustomChangingCategory(category);
            }
            _currentCategory = category;
            e.Handled = true;
        }

        private void BrowseTemplateBackwardCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _backwardHistory.Count != 0;
            e.Handled = true;
        }

        private void BrowseTemplateBackwardCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (_backwardHistory.Count == 0) { return; }
            // The current item goes onto the forward stack before popping, so that Forward can
            // return to it.
            _forwardHistory.Push(_currentCategory);

            ContentBroswer.Core.CategoryItem cate = _backwardHistory.Pop();
            if (CustomChangingCategory != null)
            {
                CustomChangingCategory(cate);
            }
            _currentCategory = cate;
            e.Handled = true;
        }
    }
}
