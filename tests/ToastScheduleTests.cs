/*
 * Tests scheduling by passing rows to NotificationAgent.Instance through ReceiveNotificationItems
 * and counting matching toasts in ToastNotificationManagerCompat.ShownToasts. The agent, the toast
 * history and ClientConfigManager.Instance are singletons shared by every test, so each test
 * snapshots the history count first and counts only entries added after it. Other tests check the
 * per-row Id records in ClientConfigManager (ShowTimes, BeginDate, EndDate, LastShowDate). The
 * rest check NotificationContainer ordering and dropping through AddMessageToList,
 * WaittingForPopupList and GetNotification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evritra.Voice.Common;
using Evritra.Voice.DataModels.UI;
using Evritra.Voice.Notification;
using Microsoft.Toolkit.Uwp.Notifications;
using Xunit;

namespace Evritra.Voice.Notification.Tests
{
    public class ToastScheduleTests
    {
        private static void Receive(params RowItem[] rows)
        {
            // Wraps the rows in a NotifyResponse, the same shape a received batch arrives in.
            NotificationAgent.Instance.ReceiveNotificationItems(new NotifyResponse { rows = rows.ToList() });
        }

        private static int ShownCount(RowItem row, int from)
        {
            // Skip(from) ignores toasts shown before the snapshot, and a toast belongs to a row
            // when its Launch string contains "toastId=" and the row's Id.
            return ToastNotificationManagerCompat.ShownToasts.Skip(from).Count(t => t.Launch.Contains("toastId=" + row.Id));
        }

        [Fact]
        public void OnlyTheFirstPowerUpRowThatShowsIsShown()
        {
            var unknownTemplate = JobTests.Row(ToastPopupTimeType.POWERUP, 9, DateTime.Now);
            var first = JobTests.Row(ToastPopupTimeType.POWERUP, 1, DateTime.Now);
            var second = JobTests.Row(ToastPopupTimeType.POWERUP, 1, DateTime.Now);
            int before = ToastNotificationManagerCompat.ShownToasts.Count;

            Receive(unknownTemplate, first, second);

            // Expected counts are 0, 1 and 0. The row built with 9 shows nothing, and although
            // second is built like first, only first is shown in the batch.
            Assert.Equal(new[] { 0, 1, 0 }, new[] { unknownTemplate, first, second }.Select(r => ShownCount(r, before)));
        }

        [Fact]
        public void ShowsAreRecordedAndLimitedByShowCount()
        {
            var unlimited = JobTests.Row(ToastPopupTimeType.POWERUP, 1, DateTime.Now);
            var once = JobTests.Row(ToastPopupTimeType.POWERUP, 1, DateTime.Now);
            // A showCount of 1 caps the row at a single show across receives; unlimited keeps the
            // value Row gives it.
            once.showCount = 1;
            int before = ToastNotificationManagerCompat.ShownToasts.Count;

            Receive(unlimited);
            Receive(unlimited);
            var config = ClientConfigManager.Instance;
            // Two receives of the same row give two toasts, and ShowTimes is stored as the string
            // "2".
            Assert.Equal(2, ShownCount(unlimited, before));
            Assert.Equal("2", config.ReadNotification(unlimited.Id, "ShowTimes", null));
            Assert.Equal(unlimited.beginTime, config.ReadNotification(unlimited.Id, "BeginDate", null));
            Assert.Equal(unlimited.endTime, config.ReadNotification(unlimited.Id, "EndDate", null));
            Assert.Equal(DateTime.Now.ToShortDateString(), config.ReadNotification(unlimited.Id, "LastShowDate", null));

            Receive(once);
            Receive(once);
            Assert.Equal(1, ShownCount(once, before));
        }

        [Fact]
        public void DueTimedRowIsShownAtOnceAndNotQueuedAgainToday()
        {
            // A HANDWARE row whose time is an hour past is shown as soon as it is received.
            var due = JobTests.Row(ToastPopupTimeType.HANDWARE, 1, DateTime.Now.AddHours(-1));
            int before = ToastNotificationManagerCompat.ShownToasts.Count;
            Receive(due);
            Assert.Equal(1, ShownCount(due, before));

            var container = new NotificationContainer();
            // A fresh container still refuses the row, because the record written by that show
            // persists in ClientConfigManager.
            container.AddMessageToList(due);
            Assert.Empty(container.WaittingForPopupList);
        }

        [Fact]
        public void RowWhoseRecordHasNoShowDateIsStillReturned()
        {
            var row = JobTests.Row(ToastPopupTimeType.HANDWARE, 1, DateTime.Now.AddHours(1));
            // The record gets ShowTimes but no LastShowDate.
            ClientConfigManager.Instance.WriteNotification(row.Id, "ShowTimes", "1");
            var container = new NotificationContainer();

            container.AddMessageToList(row);

            Assert.Same(row, container.GetNotification());
        }

        [Fact]
        public void ContainerOrdersRowsRefusesDuplicatesAndDropsExpiredRows()
        {
            DateTime now = DateTime.Now;
            var late = JobTests.Row(ToastPopupTimeType.HANDWARE, 1, now.AddHours(2));
            var longer = JobTests.Row(ToastPopupTimeType.HANDWARE, 1, now.AddHours(1));
            var shorter = JobTests.Row(ToastPopupTimeType.HANDWARE, 1, now.AddHours(1));
            // Only endTime sets shorter apart from longer, which has the same time, and the test
            // expects shorter ahead of longer.
            shorter.endTime = now.AddHours(3).ToString("yyyy-MM-dd HH:mm:ss");
            var expired = JobTests.Row(ToastPopupTimeType.HANDWARE, 1, now.AddDays(-2));
            var container = new NotificationContainer();

            foreach (var row in new[] { late, longer, shorter, expired })
            {
                container.AddMessageToList(row);
            }
            // A second row with late's Id is refused, so the list keeps four entries.
            container.AddMessageToList(new RowItem { Id = late.Id, beginTime = late.beginTime, endTime = late.endTime });

            // The expired row stays at the head until GetNotification runs. That call drops it and
            // returns shorter, and shorter stays in the list.
            Assert.Equal(new[] { expired, shorter, longer, late }, container.WaittingForPopupList);
            Assert.Same(shorter, container.GetNotification());
            Assert.Equal(new[] { shorter, longer, late }, container.WaittingForPopupList);
        }

        [Fact]
        public void ReceivingDeletesTheRecordsOfRowsNotSent()
        {
            // A random Id in "N" format gives a section no other test writes.
            string stale = Guid.NewGuid().ToString("N");
            ClientConfigManager.Instance.WriteNotification(stale, "ShowTimes", "1");

            Receive(JobTests.Row(ToastPopupTimeType.POWERUP, 1, DateTime.Now));

            // Receiving a batch deletes the sections of Ids missing from it.
            Assert.False(ClientConfigManager.Instance.SectionExists(stale));
        }
    }
}
