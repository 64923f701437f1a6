using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX.DirectPlay;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CoIP.Tests
{
	/// <summary>
	/// Base of the tests: keeps the settings and registry values that the programs write in a folder of the
	/// test run's own, and drives the windows as their user does, pumping their messages on the test's thread.
	/// </summary>
	public abstract class ProgramTest : IDisposable
	{
		/// <summary>
		/// The windows a test opened, disposed after it.
		/// </summary>
		protected ArrayList Windows = new ArrayList();

		/// <summary>
		/// The test run's own folder, removed after the run.
		/// </summary>
		protected static readonly string Folder = Path.Combine(Path.GetTempPath(), "coip-tests-" + Guid.NewGuid().ToString("N"));

		/// <summary>
		/// The static constructor runs before the first ProgramTest is created, so these variables
		/// are in place before any test builds a window that reads or writes settings.
		/// </summary>
		static ProgramTest()
		{
			Directory.CreateDirectory(Folder);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder);
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Folder);
			AppDomain.CurrentDomain.ProcessExit += delegate { Directory.Delete(Folder, true); };
		}

		/// <summary>
		/// Shows a window and keeps it for disposal.
		/// </summary>
		protected T Open<T>(T window) where T : Form
		{
			Windows.Add(window);
			window.Show();
			return window;
		}

		/// <summary>
		/// Disposes the test's windows, and finalizes the drawing objects they leave while GDI+ is still up
		/// rather than when the test process exits.
		/// </summary>
		public void Dispose()
		{
			foreach(Form window in Windows)
			{
				window.Dispose();
			}
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		/// <summary>
		/// Opens CoIP Manager and starts a session named Room on a port of this machine, as its user does.
		/// </summary>
		protected CoIP.View.Manager Host(int port, string password, int maxPlayers, string logPath)
		{
			CoIP.View.Manager manager = Open(new CoIP.View.Manager());
			Field<TextBox>(manager, "sessionNameTextBox").Text = "Room";
			Field<NumericUpDown>(manager, "portNumberUpDown").Value = port;
			Field<TextBox>(manager, "passwordTextBox").Text = password;
			Field<NumericUpDown>(manager, "maxPlayerUpDown").Value = maxPlayers;
			Field<TextBox>(manager, "logfilePathTextBox").Text = logPath;
			Call(manager, "SessionStart");
			// Host returns only once the session says it started, so guests can connect straight
			// away.
			Until(() => Field<RichTextBox>(manager, "chatMessageTextBox").Text.Contains("[Room] started."));
			return manager;
		}

		/// <summary>
		/// Gets the names in a list of players.
		/// </summary>
		protected static string[] Names(ListView list)
		{
			return list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
		}

		/// <summary>
		/// Selects one player in a list, as a click does.
		/// </summary>
		protected static void Select(ListView list, string name)
		{
			foreach(ListViewItem item in list.Items)
			{
				// Every item is set, not just the match, so any earlier selection is cleared; two
				// players of the same name would both be selected.
				item.Selected = item.Text == name;
			}
		}

		/// <summary>
		/// Pumps the windows' messages until the condition holds, for ten seconds at most.
		/// </summary>
		protected static void Until(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			// DoEvents is what lets the windows' handlers run, since they run on this thread;
			// sleeping alone would never let the condition change.
			while(!condition() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			// The condition is checked once more, so one met during the last pump still passes.
			Assert.True(condition());
		}

		/// <summary>
		/// Gets the message box that is shown, if any.
		/// </summary>
		protected static Form ShownMessage()
		{
			// Matched by type name only.
			return Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name == "MessageBoxForm");
		}

		/// <summary>
		/// Gets a private field, such as a window's control.
		/// </summary>
		protected static T Field<T>(object target, string name)
		{
			// Only private fields declared on the target's own type are found; a wrong name gives
			// null and then a NullReferenceException.
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		/// <summary>
		/// Calls a private method, such as a window's event handler.
		/// </summary>
		protected static object Call(object target, string name, params object[] arguments)
		{
			// Overloads are told apart by argument count only; argument types are checked only by
			// Invoke.
			MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
				.First(m => m.Name == name && m.GetParameters().Length == arguments.Length);
			return method.Invoke(target, arguments);
		}

		/// <summary>
		/// Finds a port that nothing listens on.
		/// </summary>
		protected static int FreePort()
		{
			// Port 0 lets the system choose. The port is free again after Stop, so something else
			// could take it before the test binds it.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}

	/// <summary>
	/// A client that joins a session on this machine as CoIP Player's Connect dialog and ClientSession do,
	/// and keeps what reaches it.
	/// </summary>
	public class Guest
	{
		public Client Client = new Client(InitializeFlags.None);
		public Microsoft.DirectX.DirectPlay.Voice.Client Voice;
		/// <summary>
		/// Synchronized, and the flags volatile, so the handlers can write while the test reads.
		/// </summary>
		public ArrayList Envelopes = ArrayList.Synchronized(new ArrayList());
		public volatile bool Terminated = false;
		public volatile bool Recording = false;

		public Guest(int port, string name, string password)
		{
			Client.Receive += delegate(object sender, ReceiveEventArgs e) { Envelopes.Add(new MessageEnvelope(e.Message.ReceiveData)); };
			Client.SessionTerminated += delegate { Terminated = true; };
			PlayerInformation information = new PlayerInformation();
			information.Name = name;
			// The name is set before Connect, so the host sees it as soon as the player is
			// created.
			Client.SetClientInformation(information, SyncFlags.ClientInformation);

			ApplicationDescription description = new ApplicationDescription();
			description.GuidApplication = ApplicationGuid.ID;
			description.Flags = SessionFlags.ClientServer | SessionFlags.NoDpnServer | SessionFlags.FastSigned;
			// Null means no password; an empty string still asks for one.
			if(password != null)
			{
				description.Flags |= SessionFlags.RequirePassword;
				description.Password = password;
			}
			Address address = new Address();
			address.ServiceProvider = Address.ServiceProviderTcpIp;
			address.AddComponent(Address.KeyHostname, "127.0.0.1");
			address.AddComponent(Address.KeyPort, port);
			// Sync makes the constructor return only once connected, so a refusal such as a full
			// session or a wrong password is thrown from the constructor.
			Client.Connect(description, address, new Address(), null, ConnectFlags.Sync);
		}

		/// <summary>
		/// Joins the voice session, as ClientSession.Join does.
		/// </summary>
		public void JoinVoice()
		{
			Voice = new Microsoft.DirectX.DirectPlay.Voice.Client(Client);
			Voice.RecordStarted += delegate { Recording = true; };
			Voice.RecordStopped += delegate { Recording = false; };
			Microsoft.DirectX.DirectPlay.Voice.ClientConfig config = new Microsoft.DirectX.DirectPlay.Voice.ClientConfig();
			// A nonzero period is needed for the client to raise InputLevel events; 0 raises none.
			config.NotifyPeriod = 50;
			Voice.Connect(new Microsoft.DirectX.DirectPlay.Voice.SoundDeviceConfig(), config, Microsoft.DirectX.DirectPlay.Voice.VoiceFlags.Sync);
		}

		/// <summary>
		/// Gets the chat lines that reached the guest.
		/// </summary>
		public string[] Lines()
		{
			// ToArray takes a snapshot, so envelopes arriving during the query don't break the
			// enumeration.
			return Envelopes.ToArray().Cast<MessageEnvelope>().Where(m => m.DataType == EnvelopeType.Text)
				.Select(m => ((UnicodeMessage)m.Data).Player.Name + ": " + ((UnicodeMessage)m.Data).Message).ToArray();
		}

		/// <summary>
		/// Gets the envelopes of a type that reached the guest.
		/// </summary>
		public MessageEnvelope[] Of(EnvelopeType type)
		{
			return Envelopes.ToArray().Cast<MessageEnvelope>().Where(m => m.DataType == type).ToArray();
		}
	}
}
