/*
 * Sets up players, an NPC and a conversation prefab by hand, then checks that the lead player can
 * start the NPC's conversation by interacting and that its actions play in order over simulated
 * time. It also checks that localised TextoData lines resolve by language. Line builds text assets
 * from JSON, Character builds either side of a talk, and Action adds timed actions as children of
 * a prefab. The language is global state, so both tests that depend on it start by setting
 * English, and the language test sets it back at the end.
 */
using System.Collections.Generic;
using PRIDETIX.Texto;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    using Texto = PRIDETIX.Texto.Texto;

    /// <summary>Job 24: talking to NPCs through conversations, and localised text.</summary>
    public class ConversationTests : EngineTest
    {
        private static TextoData Line(string json)
        {
            // FromJsonOverwrite matches JSON keys to serialized field names, so "_lines" and "_id"
            // fill those private fields directly.
            var line = ScriptableObject.CreateInstance<TextoData>();
            JsonUtility.FromJsonOverwrite(json, line);
            return line;
        }

        /// <summary>A player as the builder makes him, with a button prompt, or an NPC that can talk as the given character.</summary>
        private static Actor Character(string name, Vector3 position, CharacterData npc = null)
        {
            // A null npc selects the player path, where the builder's player gains a button
            // prompt; otherwise an inactive Actor with a conversation component gets its character
            // data before activation.
            GameObject go = npc == null ? Example.PlayerBuilder.Player(name, position) : Inactive(name, typeof(Actor), typeof(Actor_Conversation));
            go.transform.position = position;
            if (npc == null)
            {
                go.AddComponent<Actor_ButtonPrompt>();
            }
            else
            {
                Set(go.GetComponent<Actor_Conversation>(), "_characterData", npc);
            }
            go.SetActive(true);
            return go.GetComponent<Actor>();
        }

        private static T Action<T>(GameObject conversation, float duration) where T : ConversationAction
        {
            var go = new GameObject(typeof(T).Name);
            // Each action lives on its own child of the conversation prefab, and only its duration
            // is set here.
            go.transform.SetParent(conversation.transform);
            T action = go.AddComponent<T>();
            Set(action, "_duration", duration);
            return action;
        }

        [Fact]
        public void LeadPlayerTalksToNpcThroughItsConversation()
        {
            Texto.SetLanguage(TextoLanguage.English);
            var max = ScriptableObject.CreateInstance<CharacterData>();
            Actor lead = Character("Ben", Vector3.zero);
            Actor second = Character("Kevin", new Vector3(0f, 0f, 1f));
            Actor npc = Character("Max", new Vector3(1f, 0f, 0f), max);

            var prefab = new GameObject("TalkToMax");
            // Durations add up to 1 + 1 + 0.5 + 0.5 = 3 s, so the 3.5 s wait further down covers
            // the whole conversation.
            Set(prefab.AddComponent<Conversation>(), "_actions", new List<ConversationAction>
            {
                Action<ConAct_Speak>(prefab, 1f), Action<ConAct_Speak>(prefab, 1f), Action<ConAct_Wait>(prefab, 0.5f), Action<ConAct_TutorialPrompt>(prefab, 0.5f),
            });
            // Max greets Ben; Ben, whom the conversation finds by the prefab's character data, answers with his talk clip.
            Set(prefab.GetComponent<Conversation>().actions[0], "_characterData", max);
            Set(prefab.GetComponent<Conversation>().actions[0], "_line", Line("{\"_lines\":[\"Hey Ben!\"]}"));
            var talk = new AnimationClip();
            Set(prefab.GetComponent<Conversation>().actions[1], "_characterData", benData);
            Set(prefab.GetComponent<Conversation>().actions[1], "_line", Line("{\"_lines\":[\"Hi Max.\"]}"));
            Set(prefab.GetComponent<Conversation>().actions[1], "_speakerAnimationClip", talk);
            // The lead at the origin is 1 unit from the NPC and the second player about 1.41; the
            // checks below expect hover and prompt only on the lead and expect InteractWith to
            // refuse the second.
            GameObject talkObject = Inactive("MaxTalk", typeof(Interactable_Talk), typeof(BoxCollider));
            talkObject.transform.SetParent(npc.transform, false);
            talkObject.GetComponent<BoxCollider>().isTrigger = true;
            Set(talkObject.GetComponent<Interactable_Talk>(), "_conversationPrefab", prefab);
            Set(talkObject.GetComponent<Interactable_Talk>(), "_interactableData", ScriptableObject.CreateInstance<InteractableData>());
            talkObject.SetActive(true);

            var heard = new List<string>();
            // Speak actions are recorded by their resolved line text and the others by type name,
            // so one list shows both content and order.
            npc.GetComponent<Actor_Conversation>().conversationActionEvent.AddListener(a => heard.Add(a is ConAct_Speak ? ((ConAct_Speak)a).line.GetLine() : a.GetType().Name));
            // Two frames are run so the hover and prompt state can settle before it is read.
            EngineHost.Frames(2);

            Actor_Interaction interaction = lead.GetBehaviour<Actor_Interaction>();
            Assert.Same(talkObject.GetComponent<Interactable_Talk>(), interaction.hoverInteractable);
            Assert.Equal("Character.Interact", lead.GetBehaviour<Actor_ButtonPrompt>().currentButtonPrompt.buttonID);
            Assert.Null(second.GetBehaviour<Actor_Interaction>().hoverInteractable);
            Assert.False(second.GetBehaviour<Actor_ButtonPrompt>().buttonActive);
            Assert.False(talkObject.GetComponent<Interactable_Talk>().InteractWith(second));

            // E starts the talk: gameplay is stopped for the lead, the NPC is conversing and the
            // lead's prompt is hidden.
            Press(KeyCode.E);
            Actor_Conversation conversation = lead.GetBehaviour<Actor_Conversation>();
            Assert.True(conversation.gameplayStopped);
            Assert.True(npc.GetBehaviour<Actor_Conversation>().conversing);
            Assert.False(lead.GetBehaviour<Actor_ButtonPrompt>().buttonActive);

            EngineHost.Seconds(3.5f);

            Assert.Equal(new[] { "Hey Ben!", "Hi Max.", "ConAct_Wait", "ConAct_TutorialPrompt" }, heard);
            // The answering line's clip is expected in the lead's override controller under
            // Conversation_Base1.
            Assert.Same(talk, ((AnimatorOverrideController)lead.GetComponent<Actor_Animation>().animator.runtimeAnimatorController)["Conversation_Base1"]);
            Assert.False(conversation.conversing);
            Assert.False(conversation.gameplayStopped);
            Assert.False(npc.GetBehaviour<Actor_Conversation>().conversing);
        }

        [Fact]
        public void ChangingLanguageChangesEveryLineAndRaisesEvent()
        {
            Texto.SetLanguage(TextoLanguage.English);
            // Lines are held per language, here English, French and Italian, with no Polish entry.
            TextoData greeting = Line("{\"_lines\":[\"Hello\",\"Bonjour\",\"Ciao\"]}");
            TextoData shipped = Line("{\"_id\":\"Language_Polish\"}");
            int raised = 0;
            UnityAction count = () => raised++;
            Texto.languageUpdatedEvent.AddListener(count);

            // French is set twice but the event is raised once, so setting the current language
            // again is expected not to notify.
            Texto.SetLanguage(TextoLanguage.French);
            Texto.SetLanguage(TextoLanguage.French);

            Texto.languageUpdatedEvent.RemoveListener(count);
            Assert.Equal(1, raised);
            Assert.Equal("Bonjour", (string)greeting);
            Assert.Equal("Ciao", greeting.GetLine(TextoLanguage.Italian));
            // A language without its own line falls back to English; a line without text takes the
            // shipped table's line of its id.
            Assert.Equal("Hello", greeting.GetLine(TextoLanguage.Polish));
            Assert.Equal("Polski", (string)shipped);
            // Restores English, since the language is shared by every test.
            Texto.SetLanguage(TextoLanguage.English);
        }

        [Fact]
        public void ReversedArabicKeepsPlaceholders()
        {
            // The two Arabic characters swap order, while {1}/{0} moves to the other end as a
            // whole, with its braces and digits unreversed.
            Assert.Equal("{1}/{0} \u0628\u0627", TextoData.ReverseText("\u0627\u0628 {1}/{0}"));
        }
    }
}
