/*
 * Plays toast clicks and checks how NotificationAgent routes each argument string, which is made
 * of semicolon-separated key=value pairs. Depending on its keys, a click raises a
 * CMSActionTemplate, an action string, a bare object or nothing, while ActionEvent gets the raw
 * string. xUnit builds a new instance for each test, so the constructor points the shared agent's
 * callbacks at fresh lists each time.
 */
using System.Collections.Generic;
using Evritra.Voice.DataModels.UI;
using Evritra.Voice.Notification;
using Microsoft.Toolkit.Uwp.Notifications;
using Xunit;

namespace Evritra.Voice.Notification.Tests
{
    public class ClickRoutingTests
    {
        private readonly List<object> _raised = new List<object>();

        private readonly List<string> _events = new List<string>();

        public ClickRoutingTests()
        {
            NotificationAgent.Instance.RaiseAction = _raised.Add;
            NotificationAgent.Instance.ActionEvent = _events.Add;
        }

        /// <summary>
        /// The list is cleared first because one test makes several clicks and the handler keeps
        /// appending to the same list.
        /// </summary>
        private List<object> Click(string arguments, IDictionary<string, object> userInput = null)
        {
            _raised.Clear();
            ToastNotificationManagerCompat.Activate(arguments, userInput);
            return _raised;
        }

        [Fact]
        public void DismissIsDroppedOnlyWithAToastId()
        {
            // A dismiss that carries a toast id is dropped; without toastId, "dismiss" is raised
            // as a plain string.
            Assert.Empty(Click("toastId=7;action=dismiss"));
            Assert.Equal(new object[] { "dismiss" }, Click("action=dismiss"));
        }

        [Fact]
        public void SkillInputArrivesAsLinkApi()
        {
            // The value chosen in the "skill" input comes back as the raised link's linkApi.
            var link = Assert.IsType<CMSActionTemplate>(Assert.Single(Click("isCMS=1;linkType=0", new Dictionary<string, object> { { "skill", "weather" } })));
            Assert.Equal("weather", link.linkApi);
        }

        [Fact]
        public void ArgumentsWithoutIsCMSRaiseTheActionOrABareObject()
        {
            Assert.Equal(new object[] { "InstallService" }, Click("isCMS=0;action=InstallService"));
            // Arguments with neither isCMS nor action still raise something: a plain object.
            Assert.Equal(typeof(object), Assert.Single(Click("foo=bar")).GetType());
        }

        [Fact]
        public void BadIsCMSOrARepeatedKeyRaisesNothing()
        {
            // A non-numeric isCMS value, or the same key given twice, should raise nothing at all.
            Assert.Empty(Click("isCMS=yes;action=link"));
            Assert.Empty(Click("action=a;action=b"));
        }

        [Fact]
        public void ActionEventGetsTheRawStringEvenWhenEmpty()
        {
            Assert.Empty(Click(""));
            // The empty argument still reaches ActionEvent unchanged.
            Assert.Equal(new[] { "" }, _events);
        }
    }
}
