/*
 * Tests basic utilities and Settings storage: day names and numbers, XML date conversion, the
 * timing recorder, resource strings, the data files created on first run under the storage path,
 * and Settings that persist across objects and cultures. Every test runs in the TestHome home
 * folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace braleLix.Tests
{
    public class FoundationTests : TestHome
    {
        [Fact]
        public void DaysAreNumberedFromSundayBothWays()
        {
            // Both short and full day names are accepted. Sunday is 0 and Saturday is 6, and an
            // unknown name gives -1.
            Assert.Equal(0, Utilities.convertRoverDayToNumber("sun"));
            Assert.Equal(6, Utilities.convertRoverDayToNumber("Saturday"));
            Assert.Equal(-1, Utilities.convertRoverDayToNumber("someday"));
            Assert.Equal(eDayNames.wed, Utilities.convertDayNumberToDay(3));
            Days days = new Days { eDayNames.sat, eDayNames.mon };
            // Sort orders the days by their number counted from Sunday, so sat,mon becomes
            // mon,sat; ToString joins them with commas.
            Assert.Equal("mon,sat", days.Sort().ToString());
        }

        [Fact]
        public void XmlDatesRoundTripAndBadOnesGiveTheDefault()
        {
            DateTime when = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);
            // A UTC value must survive the round trip unchanged, and an unparsable string must
            // return the default it is given.
            Assert.Equal(when, Utilities.XMLDateToDateTime(Utilities.DateTimeToXMLDate(when)));
            Assert.Equal(DateTime.MaxValue, Utilities.XMLDateToDateTime("not a date", DateTime.MaxValue));
        }

        [Fact]
        public void TimingStepsTakeShortDescriptions()
        {
            // There are no assertions: the test passes if record accepts each label without
            // throwing.
            SolteLor.record("START");
            SolteLor.record("END");
            SolteLor.record("Done");
        }

        [Fact]
        public void ResourceLookupGivesTheTextOrTheMissingKey()
        {
            Assert.Equal("Printing...", Utilities.GetResourceString("status_PrintingContent"));
            // A key with no resource comes back as the key itself.
            Assert.Equal("no_such_key", Utilities.GetResourceString("no_such_key"));
        }

        [Fact]
        public void FirstRunCreatesTheEmptyDataFiles()
        {
            // Loading each file shows that it exists and parses as XML, and the root element names
            // which data the file holds.
            Assert.StartsWith(Path.Combine(Home, "Velvito Calmelix", "garteZa"), Utilities.getBaseStoragePath());
            Assert.NotNull(XDocument.Load(Utilities.getSettingsFilePath()).Root.Element("GlobalSettings"));
            Assert.Equal("subscriptions", XDocument.Load(Utilities.getSubscriptionPath()).Root.Name.LocalName);
            Assert.Equal("events", XDocument.Load(Utilities.getEventLogPath()).Root.Name.LocalName);
            Assert.Equal("CRM", XDocument.Load(Utilities.getCRMFilePath()).Root.Name.LocalName);
        }

        [Fact]
        public void SettingsSavedByOneObjectAreReadByANewOne()
        {
            // The same object saves twice, and the second save must replace RoverURL. A new
            // Settings must then read the last saved values and the same ApplicationGUID, so the
            // GUID comes from the file and is not made anew for each object.
            Settings settings = new Settings("");
            settings.SetAsFavourite("pub1", true);
            settings.RoverURL = "http://127.0.0.1:1/first";
            settings.SaveSettings();
            settings.RoverURL = "http://127.0.0.1:1/second";
            settings.MissedDeliverAction = eMissedDeliveryAction.Skip;
            settings.SaveSettings();

            new Settings("");
            Settings reread = new Settings("");
            Assert.True(reread.isFavourite("pub1"));
            Assert.False(reread.isFavourite("pub2"));
            Assert.Equal("http://127.0.0.1:1/second", reread.RoverURL);
            Assert.Equal(eMissedDeliveryAction.Skip, reread.MissedDeliverAction);
            Assert.Equal(settings.ApplicationGUID, reread.ApplicationGUID);
        }

        [Fact]
        public void StoredAppDatesAndPrintersSurviveASaveInAnyCulture()
        {
            // The stored app carries a last print date and the printer carries its details. Saving
            // under the German culture, which writes dates and numbers differently, must still
            // produce a file that a later Settings reads back.
            File.WriteAllText(Utilities.getSettingsFilePath(), "<settings><GlobalSettings/><printApps><printApp><printApp_ID>pub1</printApp_ID>"
                + "<isFavourite>true</isFavourite><last_printdate>2026-12-18T10:00:00</last_printdate></printApp></printApps><printers><printer>"
                + "<name>PDF</name><model>Model X</model><serial_number>SN1</serial_number><manafacturer>Maker</manafacturer></printer></printers></settings>");
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                new Settings("").SaveSettings();
            }
            finally
            {
                // Restored in finally so that later code on this thread runs in the original
                // culture even if the save throws.
                CultureInfo.CurrentCulture = culture;
            }

            Settings reread = new Settings("");
            Assert.True(reread.isFavourite("pub1"));
            Assert.Equal("Model X", reread.GetPrinterInfo("PDF").model);
            Assert.Equal("Maker", reread.GetPrinterInfo("PDF").manafacturer);
        }
    }
}
