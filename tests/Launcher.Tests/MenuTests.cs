/*
 * Tests MenuViewModel's touch commands. MenuTouchCommand toggles MenuVisibility, and each action
 * command raises MenuTouched with its EAction and then collapses the menu. This class does not
 * derive from TestBase and sets up no data files.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Launcher.Models;
using Launcher.ViewModels.UiElements;
using Norbezo.Models;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// The menu raises the chosen action and closes.
    /// </summary>
    [Collection("Launcher data")]
    public class MenuTests
    {
        /// <summary>
        /// Each row names a command property, which the test fetches by reflection, and the action
        /// that command must raise exactly once.
        /// </summary>
        [Theory]
        [InlineData(nameof(MenuViewModel.SettingTouchCommand), EAction.OpenSetting)]
        [InlineData(nameof(MenuViewModel.CloseTouchCommand), EAction.CloseApp)]
        [InlineData(nameof(MenuViewModel.RebootTouchCommand), EAction.Reboot)]
        [InlineData(nameof(MenuViewModel.ShutdownTouchCommand), EAction.Shutdown)]
        public void MenuCommand_RaisesItsActionAndClosesMenu(string command, EAction action)
        {
            var menu = new MenuViewModel();
            var raised = new List<EAction>();
            menu.MenuTouched += (sender, touched) => raised.Add(touched);
            // Opens the menu first, so the final check shows that the action command closes it.
            menu.MenuTouchCommand.Execute(null);

            ((ICommand)typeof(MenuViewModel).GetProperty(command).GetValue(menu)).Execute(null);

            Assert.Equal(new List<EAction> { action }, raised);
            Assert.Equal(EVisibility.Collapsed, menu.MenuVisibility);
        }

        [Fact]
        public void MenuTouchCommand_TogglesMenuWithoutAction()
        {
            var menu = new MenuViewModel();
            var raised = new List<EAction>();
            menu.MenuTouched += (sender, touched) => raised.Add(touched);

            menu.MenuTouchCommand.Execute(null);
            Assert.Equal(EVisibility.Visible, menu.MenuVisibility);
            menu.MenuTouchCommand.Execute(null);

            Assert.Equal(EVisibility.Collapsed, menu.MenuVisibility);
            Assert.Empty(raised);
        }
    }
}
