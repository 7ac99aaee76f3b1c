// The Syrinex library on the stand-in (Dialog bubbles, Timer, SocketRead).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Syrinex;
using Syrinex.Dialoger;
using Syrinex.Network;
using UnityEngine;
using Xunit;

public class SyrinexTests
{
	// The library example's scene: a camera looking at the speaker, and the dialog prefab (a 4 x 2
	// window, text and option prefabs).
	static SyrinexTests()
	{
		ExampleScene.Register();
	}

	public SyrinexTests()
	{
		Play.Load("SyrinexExample");
		Threads.Init();
	}

	[Fact]
	public void TimerWaitRunsOnMainThreadAfterDelayUnlessLevelChanged()
	{
		int main = Environment.CurrentManagedThreadId, ranOn = 0;
		long ranAt = 0;
		Timer.currentLevel = "SyrinexExample";
		Stopwatch clock = Stopwatch.StartNew();
		Timer.Wait(200, () => { ranOn = Environment.CurrentManagedThreadId; ranAt = clock.ElapsedMilliseconds; });
		Assert.True(Play.Until(() => ranOn != 0, 1));
		Assert.Equal(main, ranOn);
		Assert.True(ranAt >= 200, "ran after " + ranAt + " ms");

		bool ran = false;
		Timer.Wait(200, () => ran = true);
		Play.Until(() => false, 0.1f);
		Timer.currentLevel = "Elsewhere";
		Play.Until(() => ran, 0.4f);
		Assert.False(ran);
	}

	[Fact]
	public void DoOnceRunsOncePerNameUntilClearActions()
	{
		Timer.ClearActions();
		var runs = new List<string>();
		Timer.DoOnce("a", () => runs.Add("a"));
		Timer.DoOnce("a", () => runs.Add("a again"));
		Timer.DoOnce("b", () => runs.Add("b"));
		Timer.ClearActions();
		Timer.DoOnce("a", () => runs.Add("a after clear"));
		// An action that throws is not marked done, so it runs again.
		Assert.Throws<InvalidOperationException>(() => Timer.DoOnce("c", () => throw new InvalidOperationException()));
		Timer.DoOnce("c", () => runs.Add("c retried"));
		Assert.Equal(new[] { "a", "b", "a after clear", "c retried" }, runs);
	}

	[Fact]
	public void DialogWrapsTextAndRunsTheChosenOption()
	{
		// Four-letter words: seven (34 characters) fit the 4 wide window less twice the 0.2 padding, eight would not.
		const string say = "Play your song over this dark town till dawn when fogs fade back into cold seas";
		Dialog dialog = new Dialog("Bubble", ExampleScene.speaker, ExampleScene.dialogPrefab, 2, DialogPos.Top);
		dialog.Text(say);
		Host.Step();
		Transform bubble = dialog.GetDialogInterface().transform;
		Transform text = bubble.FindChild("DialogText");
		string[] lines = text.GetComponent<TextMesh>().text.TrimEnd('\n').Split('\n');
		Assert.Equal(new[] { "Play your song over this dark town", "till dawn when fogs fade back into", "cold seas" }, lines);
		Assert.True(text.renderer.bounds.size.x <= 4 - 2 * 0.2f);
		Assert.Contains("[screen] " + string.Join(" / ", lines), Play.Output);

		// As an option dialog: a click on option 1 runs it, ExectueOption(2) the other; a duplicate
		// or missing number only warns.
		var ran = new List<string>();
		dialog.SetType(DialogType.Option);
		dialog.SetOptionSpacing(1);
		dialog.SetOption(1, "follow", () => ran.Add("follow"));
		dialog.SetOption(2, "stay", () => ran.Add("stay"));
		dialog.SetOption(1, "again", () => ran.Add("again"));
		dialog.UpdateDialog();
		UnityEngine.Input.SetMouseButton(0, false);
		Host.Step();
		UnityEngine.Input.mousePosition = Camera.main.WorldToScreenPoint(bubble.FindChild("DialogOption1").renderer.bounds.center);
		UnityEngine.Input.SetMouseButton(0, true);
		Host.Step();
		UnityEngine.Input.SetMouseButton(0, false);
		Host.Step();
		Assert.Equal(new[] { "follow" }, ran);
		dialog.ExectueOption(2);
		dialog.ExectueOption(3);
		Assert.Equal(new[] { "follow", "stay" }, ran);
		Assert.Contains("Dialoger:Bubble: option 1 already exists", Play.Output);
		Assert.Contains("Dialoger:Bubble: option 3 doens't exists", Play.Output);

		// A bubble at no distance over a target at the origin stands at the origin.
		Dialog origin = new Dialog("Origin", new GameObject("origin"), ExampleScene.dialogPrefab, 0, DialogPos.Top);
		Assert.Equal(Vector3.zero, origin.GetDialogInterface().transform.position);
	}

	[Fact]
	public async Task SocketReadHandsOverBytesOrTheFailure()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		try {
			// Bytes sent arrive at the read handler, with the read.
			Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			client.Connect(listener.LocalEndpoint);
			Socket server = listener.AcceptSocket();
			client.Send(Encoding.UTF8.GetBytes("please bring back the music"));
			var data = new TaskCompletionSource<Tuple<SocketRead, byte[]>>();
			var failed = new TaskCompletionSource<Exception>();
			SocketRead read = new SocketRead(server, (r, d) => data.TrySetResult(Tuple.Create(r, d)), (r, e) => failed.TrySetResult(e));
			var got = await data.Task.WaitAsync(TimeSpan.FromSeconds(5));
			Assert.Same(read, got.Item1);
			Assert.Equal("please bring back the music", Encoding.UTF8.GetString(got.Item2));
			Assert.False(failed.Task.IsCompleted);

			// A read pending when the peer resets the connection fails in the read's callback.
			failed = new TaskCompletionSource<Exception>();
			new SocketRead(server, (r, d) => failed.TrySetResult(null), (r, e) => failed.TrySetResult(e));
			client.LingerState = new LingerOption(true, 0);
			client.Close();
			Assert.IsType<SocketException>(await failed.Task.WaitAsync(TimeSpan.FromSeconds(5)));

			// A read on a closed socket fails at once.
			server.Close();
			failed = new TaskCompletionSource<Exception>();
			new SocketRead(server, (r, d) => failed.TrySetResult(null), (r, e) => failed.TrySetResult(e));
			Assert.True(failed.Task.IsCompleted);
			Assert.IsType<ObjectDisposedException>(await failed.Task);
		} finally {
			listener.Stop();
		}
	}
}
