/*
 * Tests that ToastGenerator builds template XML for a row, checking the output when commandList is
 * null, and that a row built with 5 as its second argument yields a null template.
 */
using System;
using Evritra.Voice.DataModels.UI;
using Evritra.Voice.Notification;
using Xunit;

namespace Evritra.Voice.Notification.Tests
{
    public class TemplateTests
    {
        [Fact]
        public void TemplateThreeWithoutCommandsHasNoChoiceList()
        {
            var row = JobTests.Row(ToastPopupTimeType.POWERUP, 3, DateTime.Now);
            // With commandList cleared, the XML is expected to keep an "Open" content attribute
            // but have no input element.
            row.templateContent.commandList = null;

            // The chain GenerateTemplate, GetToastContent, GetContent yields the toast XML as a
            // string for text matching.
            string xml = new ToastGenerator().GenerateTemplate(row).GetToastContent().GetContent();

            Assert.Contains("content=\"Open\"", xml);
            Assert.DoesNotContain("<input", xml);
        }

        [Fact]
        public void UnknownTemplateTypeGivesNull()
        {
            Assert.Null(new ToastGenerator().GenerateTemplate(JobTests.Row(ToastPopupTimeType.POWERUP, 5, DateTime.Now)));
        }
    }
}
