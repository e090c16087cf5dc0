using PRIDETIX.Common.Utility;
using PRIDETIX.Texto;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace PRIDETIX.Tests
{
    using Texto = PRIDETIX.Texto.Texto;

    /// <summary>Job 24: talking to NPCs through conversations, and localised text.</summary>
    public class ConversationTests : EngineTest
    {
        private static TextoData Line(string json)
        {
            var line = ScriptableObject.CreateInstance<TextoData>();
            JsonUtility.FromJsonOverwrite(json, line);
            return line;
        }

        [Fact]
        public void ChangingLanguageChangesEveryLineAndRaisesEvent()
        {
            Texto.SetLanguage(TextoLanguage.English);
            TextoData greeting = Line("{\"_lines\":[\"Hello\",\"Bonjour\",\"Ciao\"]}");
            TextoData shipped = Line("{\"_id\":\"Language_Polish\"}");
            int raised = 0;
            UnityAction count = () => raised++;
            Texto.languageUpdatedEvent.AddListener(count);

            Texto.SetLanguage(TextoLanguage.French);
            Texto.SetLanguage(TextoLanguage.French);

            Texto.languageUpdatedEvent.RemoveListener(count);
            Assert.Equal(1, raised);
            Assert.Equal("Bonjour", (string)greeting);
            Assert.Equal("Bonjour 2", greeting + " 2");
            Assert.Equal("Ciao", greeting.GetLine(TextoLanguage.Italian));
            // A language without its own line falls back to English; a line without text takes the
            // shipped table's line of its id.
            Assert.Equal("Hello", greeting.GetLine(TextoLanguage.Polish));
            Assert.Equal("Polski", (string)shipped);
            Texto.SetLanguage(TextoLanguage.English);
        }

        [Fact]
        public void ReversedArabicKeepsPlaceholders()
        {
            Assert.Equal("{1}/{0} \u0628\u0627", TextoData.ReverseText("\u0627\u0628 {1}/{0}"));
        }
    }
}
