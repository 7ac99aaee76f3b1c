// A short example of Syrinex on the UnityEngine stand-in: a dialog bubble over a target, turned into
// an option dialog and clicked, then a SocketRead on loopback sockets.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Syrinex;
using Syrinex.Dialoger;
using Syrinex.Network;
using UnityEngine;

/// <summary>
/// The scene: a camera tagged MainCamera looking at the speaker, and the dialog prefab (a
/// DialogInterface with its window, text and option prefabs).
/// </summary>
public static class ExampleScene
{
	public static GameObject speaker, dialogPrefab;

	public static void Register()
	{
		Host.RegisterScene("SyrinexExample", () => {
			GameObject cam = new GameObject("Main Camera", typeof(Camera));
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0, 2.5f, -10);
			speaker = new GameObject("Speaker");

			GameObject window = new GameObject("Window", typeof(MeshRenderer));
			window.transform.localScale = new Vector3(4, 2, 0.17f);
			GameObject text = new GameObject("Text", typeof(TextMesh));
			GameObject option = new GameObject("Option", typeof(TextMesh));
			dialogPrefab = new GameObject("DialogPrefab", typeof(DialogInterface));
			DialogInterface ui = dialogPrefab.GetComponent<DialogInterface>();
			ui.windowPrefab = window;
			ui.textPrefab = text;
			ui.optionPrefab = option;
			foreach (GameObject prefab in new[] { window, text, option, dialogPrefab }) Host.MakePrefab(prefab);
		});
	}
}

static class Program
{
	static void Main()
	{
		ExampleScene.Register();
		Application.LoadLevel("SyrinexExample");
		Host.Step();
		Threads.Init();

		// A bubble over the speaker: the long text is wrapped to the window width (4 less the padding).
		Dialog dialog = new Dialog("Bubble", ExampleScene.speaker, ExampleScene.dialogPrefab, 2, DialogPos.Top);
		dialog.Text("The fog came in from the sea and swallowed the street, and with it the sound of my violin.");
		Host.Step();
		Transform bubble = dialog.GetDialogInterface().transform;
		Say("wrapped lines:");
		foreach (string line in bubble.FindChild("DialogText").GetComponent<DialogTextWrapper>().getText().TrimEnd('\n').Split('\n'))
			Say("  |" + line + "|");

		// The same bubble as an option dialog, its window sized to the content; a duplicate number
		// only warns.
		dialog.SetType(DialogType.Option);
		dialog.SetAutoSize(true);
		dialog.SetOptionSpacing(1);
		dialog.SetOption(1, "follow", () => Say("option 1 ran: follow the sound"));
		dialog.SetOption(2, "stay", () => Say("option 2 ran: stay in the fog"));
		dialog.SetOption(1, "again", () => Say("never runs"));
		dialog.UpdateDialog();
		Host.Step();
		Bounds win = bubble.FindChild("DialogWin").renderer.bounds;
		Say("window y " + win.min.y.ToString("0.00") + " to " + win.max.y.ToString("0.00"));
		Say("text bottom y " + bubble.FindChild("DialogText").renderer.bounds.min.y.ToString("0.00"));
		for (int i = 1; i <= 2; i++)
			Say("option " + i + " top y " + bubble.FindChild("DialogOption" + i).renderer.bounds.max.y.ToString("0.00"));

		// Option 1 by a left click on it, option 2 by number; a missing number only warns.
		Vector3 onOption = Camera.main.WorldToScreenPoint(bubble.FindChild("DialogOption1").renderer.bounds.center);
		UnityEngine.Input.mousePosition = onOption;
		UnityEngine.Input.SetMouseButton(0, true);
		Host.Step();
		UnityEngine.Input.SetMouseButton(0, false);
		Host.Step();
		dialog.ExectueOption(2);
		dialog.ExectueOption(3);

		// SocketRead: the bytes sent on a loopback connection reach the read handler; a read on a
		// closed socket reaches the error handler. Both answers are queued onto the main thread.
		bool done = false;
		IncomingReadHandler onRead = (read, data) =>
			Threads.QueueOnMainThread(() => { Say("read " + data.Length + " bytes: " + Encoding.UTF8.GetString(data)); done = true; });
		IncomingReadErrorHandler onError = (read, e) =>
			Threads.QueueOnMainThread(() => { Say("read failed: " + e.GetType().Name); done = true; });

		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		client.Connect(listener.LocalEndpoint);
		Socket server = listener.AcceptSocket();
		client.Send(Encoding.UTF8.GetBytes("please bring back the music"));
		new SocketRead(server, onRead, onError);
		WaitFor(ref done);

		done = false;
		server.Close();
		new SocketRead(server, onRead, onError);
		WaitFor(ref done);

		client.Close();
		listener.Stop();
	}

	static void WaitFor(ref bool done)
	{
		for (int i = 0; i < 250 && !done; i++) Host.Step();
	}

	static void Say(string line)
	{
		Host.Print("[example] " + line);
	}
}
