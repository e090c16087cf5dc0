/*
 * Checks that Logster writes nothing outside the editor and, inside it, colours enabled tags,
 * silences disabled or unknown tags and follows its showUntagged and showAll switches. Each test's
 * constructor sends Console.Error into a StringWriter and installs two tags; Dispose puts the old
 * writer back, clears isEditor and drops the settings, so no state carries over to the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PRIDETIX.Common.Utility;
using UnityEngine;
using Xunit;

namespace PRIDETIX.Tests
{
    /// <summary>Job 35: Logster writes tagged messages as its settings say.</summary>
    public class LogsterTests : IDisposable
    {
        /// <summary>
        /// Saved so Dispose can restore the real error stream.
        /// </summary>
        private readonly TextWriter _oldError = Console.Error;
        private readonly StringWriter _log = new StringWriter();

        public LogsterTests()
        {
            Console.SetError(_log);
            Application.isEditor = true;
            Logster.settings = new Logster.LogsterSettings();
            // Red shows up in the prefix as "#FF0000".
            Logster.settings.tags.Add(new Logster.LogsterSettings.LogsterTag { tag = "Achievements", enabled = true, tagColor = Color.red });
            Logster.settings.tags.Add(new Logster.LogsterSettings.LogsterTag { tag = "FMOD", enabled = false });
        }

        public void Dispose()
        {
            Console.SetError(_oldError);
            Application.isEditor = false;
            Logster.settings = null;
        }

        [Fact]
        public void ShownTagIsPrefixedAndDisabledTagIsSilent()
        {
            Logster.Log("Achievements", "Unlocked");
            // "FMOD" is listed but disabled, and "Unknown" isn't listed at all; neither is
            // expected to write.
            Logster.Log("FMOD", "LEFT");
            Logster.Log("Unknown", "nothing");

            string log = _log.ToString();
            Assert.Contains("<color=#FF0000>[Achievements]</color> Unlocked", log);
            Assert.DoesNotContain("LEFT", log);
            Assert.DoesNotContain("nothing", log);
        }

        [Fact]
        public void UntaggedFollowsShowUntaggedAndShowAllShowsEveryTag()
        {
            // With showUntagged still at its default, an untagged message gets the "[Log]" prefix.
            Logster.Log("plain");
            Logster.settings.showUntagged = false;
            Logster.Log("hidden");
            // showAll overrides the disabled flag on "FMOD".
            Logster.settings.showAll = true;
            Logster.Log("FMOD", "now shown");

            string log = _log.ToString();
            Assert.Contains("[Log] plain", log);
            Assert.DoesNotContain("hidden", log);
            Assert.Contains("[FMOD]</color> now shown", log);
        }

        [Fact]
        public void OutsideTheEditorNothingIsWrittenEvenWithoutSettings()
        {
            Application.isEditor = false;
            // Null settings outside the editor neither write nor throw.
            Logster.settings = null;
            Logster.Log("Achievements", "Unlocked");
            Assert.Equal("", _log.ToString());
        }

        [Fact]
        public void TagListRoundTripsThroughItsText()
        {
            var tags = new List<string> { "a", "b" };
            // Tags are joined and split on a newline.
            Assert.Equal("a\nb", Logster.SerializeTagList(tags));
            Assert.Equal(tags, Logster.DeserializeTagList("a\nb"));
        }
    }
}
