// Stand-in for Fungus: flowcharts of named blocks (lines said through the SayDialog, then the
// block's method calls), the SayDialog that prints the lines and waits for "Submit", the Writer
// behind the speech bubbles, and Character.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Fungus
{
    public interface IDialogInputListener
    {
        void OnNextLineEvent();
    }

    public class Character : MonoBehaviour
    {
        public string nameText;
    }

    [Serializable]
    public class Line
    {
        public Character character;
        public string text;
    }

    [Serializable]
    public class Block
    {
        public string blockName;
        public List<Line> lines;
        public UnityEvent calls;
    }

    public class Flowchart : MonoBehaviour
    {
        public List<Block> blocks;
        int executing;

        public bool ExecuteIfHasBlock(string blockName)
        {
            var block = blocks.FirstOrDefault(b => b.blockName == blockName);
            if (block == null) return false;
            StartCoroutine(Execute(block));
            return true;
        }

        public bool HasExecutingBlocks() => executing > 0;

        IEnumerator Execute(Block block)
        {
            executing++;
            foreach (var line in block.lines)
            {
                var say = SayDialog.GetSayDialog();
                say.SetCharacter(line.character);
                yield return StartCoroutine(say.DoSay(line.text, true, true, true, false, false, null, null));
            }
            block.calls.Invoke();
            executing--;
        }
    }

    public class SayDialog : MonoBehaviour
    {
        static SayDialog active;
        Character speaker;
        int said;

        public static SayDialog GetSayDialog()
        {
            if (!active) active = FindObjectsOfType<SayDialog>().FirstOrDefault() ?? new GameObject("SayDialog").AddComponent<SayDialog>();
            return active;
        }

        public void SetCharacter(Character character) => speaker = character;

        /// <summary>Prints the line; with waitForInput, waits for "Submit" or the next DoSay.</summary>
        public IEnumerator DoSay(string text, bool clearPrevious, bool waitForInput, bool fadeWhenDone, bool stopVoiceover, bool waitForVO, AudioClip voiceOverClip, Action onComplete)
        {
            // The line is printed whole at once, where Fungus types it out through its Writer, and
            // the fade, voice-over and clip arguments are ignored.
            int line = ++said;
            Console.WriteLine((speaker ? speaker.nameText + ": " : "") + text);
            if (waitForInput)
                do yield return null; while (line == said && !Input.GetButtonDown("Submit"));
            onComplete?.Invoke();
        }
    }

    public class Writer : MonoBehaviour, IDialogInputListener
    {
        bool nextLine;
        public string Text { get; set; } = "";

        public virtual void Start() { }

        /// <summary>Started while a line waits for input; the line ends on OnNextLineEvent.</summary>
        public virtual IEnumerator dumbBullshit() { yield break; }

        public void OnNextLineEvent() => nextLine = true;

        /// <summary>
        /// The text is set at once, where the Fungus Writer types it out over time, and stopAudio,
        /// waitForVO and audioClip are ignored.
        /// </summary>
        public IEnumerator Write(string content, bool clear, bool waitForInput, bool stopAudio, bool waitForVO, AudioClip audioClip, Action onComplete)
        {
            Text = clear ? content : Text + content;
            Console.WriteLine("(" + name + ") " + content);
            if (waitForInput)
            {
                nextLine = false;
                StartCoroutine(dumbBullshit());
                while (!nextLine) yield return null;
            }
            onComplete?.Invoke();
        }
    }
}
