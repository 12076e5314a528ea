// Stand-in for Yarn Spinner's DialogueRunner and its example UI: runs a node's lines from the Yarn source text it holds.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Yarn.Unity
{
	public abstract class DialogueUIBehaviour : MonoBehaviour
	{
		public abstract void ShowLine(string line);
		public abstract void RunCommand(string name, string[] args);
		public abstract void DialogueComplete();
	}

	public class DialogueRunner : MonoBehaviour
	{
		public static DialogueRunner instance;
		public DialogueUIBehaviour dialogueUI;
		public string sourceText = "";
		List<string> m_Lines;
		int m_Next;
		Action m_OnComplete;

		public bool isDialogueRunning => m_Lines != null;

		void Awake() => instance = this;

		public void StartDialogue(string startNode, Action onComplete)
		{
			m_Lines = Node(startNode);
			if (m_Lines == null) { Debug.LogError("Yarn: no node named " + startNode); m_Lines = new List<string>(); }
			m_Next = 0;
			m_OnComplete = onComplete;
			Continue();
		}

		public void Continue()
		{
			while (m_Lines != null && m_Next < m_Lines.Count)
			{
				string line = m_Lines[m_Next++];
				// Only plain lines and <<command>> lines are handled. Option lines show as text,
				// and <<if>>, <<set>> and <<jump>> go to RunCommand as commands, where Yarn
				// Spinner would evaluate them.
				if (!line.StartsWith("<<") || !line.EndsWith(">>")) { dialogueUI.ShowLine(line); return; }
				var words = line.Substring(2, line.Length - 4).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length > 0) dialogueUI.RunCommand(words[0], words[1..]);
			}
			if (m_Lines == null) return;
			m_Lines = null;
			dialogueUI.DialogueComplete();
			var done = m_OnComplete;
			m_OnComplete = null;
			done?.Invoke();
		}

		List<string> Node(string name)
		{
			string title = null;
			List<string> body = null;
			foreach (var raw in sourceText.Split('\n'))
			{
				string line = raw.Trim();
				if (body == null && line.StartsWith("title:")) title = line.Substring(6).Trim();
				else if (body == null && line == "---") { if (title == name) body = new List<string>(); }
				else if (body != null && line == "===") return body;
				else if (body != null && line.Length > 0 && !line.StartsWith("//")) body.Add(line);
			}
			return body;
		}
	}
}

namespace Yarn.Unity.Example
{
	public class ExampleDialogueUI : DialogueUIBehaviour
	{
		public static event Action<string, string[]> CommandEvent;
		internal static void ClearEvents() => CommandEvent = null;
		public GameObject dialogueContainer;
		public Text lineText;
		public Button continueButton;
		public Image avatar;
		public bool npcOnRight;

		void Start() { if (continueButton) continueButton.onClick.AddListener(() => DialogueRunner.instance.Continue()); }

		public override void ShowLine(string line)
		{
			if (dialogueContainer) dialogueContainer.SetActive(true);
			if (lineText) lineText.text = line;
		}

		public override void RunCommand(string name, string[] args) => CommandEvent?.Invoke(name, args);

		public override void DialogueComplete() { if (dialogueContainer) dialogueContainer.SetActive(false); }

		public void SetOrientation(bool npcOnRight) => this.npcOnRight = npcOnRight;

		public void SetAvatar(Sprite sprite) { if (avatar) avatar.sprite = sprite; }
	}
}
