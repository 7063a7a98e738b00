/*
 * Checks the agent's system prompts by collecting the toasts added during each call. Each prompt's
 * Launch names its action, and null Data stops every prompt. The users prompt is picked by its
 * type string, and the upgrade toast needs both a title and content.
 */
using System.Linq;
using Evritra.Voice.Notification;
using Evritra.Voice.VoiceViewModel.Model;
using Microsoft.Toolkit.Uwp.Notifications;
using Xunit;

namespace Evritra.Voice.Notification.Tests
{
    public class SystemPromptTests
    {
        /// <summary>
        /// Returns the Launch strings of the toasts added while show ran, oldest first.
        /// </summary>
        private static string[] ShownLaunches(System.Action show)
        {
            int before = ToastNotificationManagerCompat.ShownToasts.Count;
            show();
            return ToastNotificationManagerCompat.ShownToasts.Skip(before).Select(t => t.Launch).ToArray();
        }

        private static ChangeViewEventArgs Args(object data)
        {
            // Every text is filled, so only Data changes from case to case.
            return new ChangeViewEventArgs { Data = data, MainMessage = "Message", Title = "Title", YesBtn_Text = "Yes", NoBtn_Text = "No" };
        }

        [Fact]
        public void EachPromptCarriesItsAction()
        {
            var agent = NotificationAgent.Instance;
            // Any non-null Data, here true, is enough for these three prompts.
            Assert.Equal(new[] { "action=OpenOOBEConfirm" }, ShownLaunches(() => agent.ShowOpenOOBEConfirmNotify(Args(true))));
            Assert.Equal(new[] { "action=OpenMeetingNotify" }, ShownLaunches(() => agent.ShowOpenMeetingNotify(Args(true))));
            Assert.Equal(new[] { "action=CommonNotification" }, ShownLaunches(() => agent.ShowCommonNotify(Args(true))));
        }

        [Fact]
        public void NullDataShowsNothing()
        {
            var agent = NotificationAgent.Instance;
            Assert.Empty(ShownLaunches(() =>
            {
                agent.ShowOpenOOBEConfirmNotify(Args(null));
                agent.ShowOpenMeetingNotify(Args(null));
                agent.ShowCommonNotify(Args(null));
                agent.ShowUsersPromptToast(Args(null));
            }));
        }

        [Fact]
        public void UsersPromptIsPickedByItsTypeString()
        {
            var agent = NotificationAgent.Instance;
            // Lowercase "updateservice" still selects the UpdateService prompt.
            Assert.Equal(new[] { "action=UpdateService" }, ShownLaunches(() => agent.ShowUsersPromptToast(Args("updateservice"))));
            // An unknown type string makes the call return false and show nothing.
            Assert.Empty(ShownLaunches(() => Assert.False(agent.ShowUsersPromptToast(Args("Other")))));
        }

        [Fact]
        public void UpgradeToastNeedsTitleAndContent()
        {
            var agent = NotificationAgent.Instance;
            Assert.Empty(ShownLaunches(() =>
            {
                // Empty content or a null title shows nothing; with both given, exactly one toast
                // appears.
                agent.ShowUWPUpgradeToast("Title", "");
                agent.ShowUWPUpgradeToast(null, "Content");
            }));
            Assert.Single(ShownLaunches(() => agent.ShowUWPUpgradeToast("Title", "Content")));
        }
    }
}
