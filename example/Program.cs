/*
 * Runs the notification agent once from start to finish as a console demo. It subscribes to hint
 * changes and wires the agent's action and click callbacks before any content is fed, so the
 * clicks played later reach them. It then loads a launch hint and a timed hint, feeds a launch row
 * and a row due two seconds later, and waits for both to be shown. It prints the shown toasts,
 * plays a click on each toast's first button and finally shows a service-install prompt. The
 * clicks take toasts[0] as the welcome row and toasts[1] as the skills row, so they rely on the
 * launch row being shown before the timed one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Evritra.Voice.DataModels.UI;
using Evritra.Voice.Notification;
using Evritra.Voice.VoiceViewModel;
using Evritra.Voice.VoiceViewModel.Model;
using Microsoft.Toolkit.Uwp.Notifications;

namespace Evritra.Voice.Notification.Example
{
    /// <summary>
    /// Does the app's part: shows the hints, schedules two server rows, clicks them and shows a
    /// system prompt.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            // Prints each hint's link text as it is handed on, after the agent has rewritten any
            // time marker in it.
            ViewModelManager.Instance.HintChanged += hint => Console.WriteLine("Hint: " + hint.hintLink.linkText);
            NotificationAgent agent = NotificationAgent.Instance;
            // A click on a server link arrives as a CMSActionTemplate and is printed field by
            // field; any other raised value is printed as it stands.
            agent.RaiseAction = action =>
            {
                var link = action as CMSActionTemplate;
                Console.WriteLine(link == null ? "Action: " + action : string.Format("Link: linkType={0} linkApi={1} linkText={2}", link.linkType, link.linkApi, link.linkText));
            };
            agent.ActionEvent = args => Console.WriteLine("Clicked: " + args);
            agent.NotificationActionWait.Set();

            // One shared instant two seconds ahead: the timed hint and the skills row both begin
            // then, so both come out during the sleep below.
            DateTime soon = DateTime.Now.AddSeconds(2);
            // Hint "1" is a launch hint and is handed on at once, with its 12:30 marker turned
            // into local time; hint "2" is timed and waits for its begin time.
            agent.CreateHintMessage(new ObservableCollection<HintRowItem>
            {
                new HintRowItem { showPointId = "1", hintLink = new CMSActionTemplate { linkText = "The meeting starts at <--time:12:30-->" } },
                new HintRowItem { showPointId = "2", isLocalTime = true, beginTime = soon, endTime = soon.AddHours(1), hintLink = new CMSActionTemplate { linkText = "Report due <--time:12月13日18:00-->" } },
            });

            // Launch row with template 1, whose times use the "yyyy-MM-dd HH:mm:ss" form that
            // RowItem parses back; btn1Link is what its first button raises when clicked.
            var welcome = new RowItem
            {
                Id = Guid.NewGuid().ToString("N"),
                showPointId = (int)ToastPopupTimeType.POWERUP,
                templateType = 1,
                beginTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                endTime = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"),
                templateContent = new CMSTemplateContent { title = "Welcome", subTitle = "New skills", intro = "See what is new.", btn1Title = "Open", btn2Title = "Later", btn1Link = new CMSActionTemplate { linkType = 2, linkApi = "app://whatsnew", linkText = "What's new" } },
            };
            // Template 3 turns commandList into a selection input named "skill", whose choices
            // here are Weather and Calendar.
            var skills = new RowItem
            {
                Id = Guid.NewGuid().ToString("N"),
                showPointId = (int)ToastPopupTimeType.HANDWARE,
                templateType = 3,
                beginTime = soon.ToString("yyyy-MM-dd HH:mm:ss"),
                endTime = soon.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"),
                templateContent = new CMSTemplateContent
                {
                    title = "Try a skill",
                    subTitle = "Pick one",
                    intro = "Say it or choose it here.",
                    btn1Title = "Go",
                    btn2Title = "Close",
                    commandList = new List<CMSActionTemplate> { new CMSActionTemplate { linkApi = "weather", linkText = "Weather" }, new CMSActionTemplate { linkApi = "calendar", linkText = "Calendar" } },
                },
            };
            agent.ReceiveNotificationItems(new NotifyResponse { rows = new List<RowItem> { welcome, skills } });

            // Four seconds is longer than the two-second offset, so the timed hint and the row
            // have both been shown by now.
            Thread.Sleep(4000);
            List<ToastContent> toasts = ToastNotificationManagerCompat.ShownToasts.ToList();
            toasts.ForEach(toast => Console.WriteLine("Toast: " + toast.GetContent()));

            // A plain button click, which should print the welcome row's btn1Link as a "Link:"
            // line.
            ToastNotificationManagerCompat.Activate(FirstButton(toasts[0]).Arguments);
            // The click carries the chosen skill as user input, which the agent raises as the
            // link's linkApi.
            ToastNotificationManagerCompat.Activate(FirstButton(toasts[1]).Arguments, new Dictionary<string, object> { { "skill", "calendar" } });

            // Data "InstallService" selects the install prompt; the texts fill its message and its
            // two buttons.
            agent.ShowUsersPromptToast(new ChangeViewEventArgs { Data = "InstallService", MainMessage = "Install the voice service now?", YesBtn_Text = "Install", NoBtn_Text = "Not now" });
            // The prompt is the newest toast, so Last() finds it.
            Console.WriteLine("Prompt: " + ToastNotificationManagerCompat.ShownToasts.Last().GetContent());
        }

        private static ToastButton FirstButton(ToastContent toast)
        {
            // The casts assume the toast has custom actions with a ToastButton first; otherwise
            // they throw InvalidCastException.
            return (ToastButton)((ToastActionsCustom)toast.Actions).Buttons[0];
        }
    }
}
