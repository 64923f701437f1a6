// Stand-in for Managed DirectX 9 (Microsoft.DirectX.DirectPlay): the TCP transport under the stand-in's
// Server and Client. Each frame is a NetworkPacket, sent with its length, whose first value is its FrameKind.
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Microsoft.DirectX.DirectPlay
{
	/// <summary>
	/// The kinds of frames that a Client and a Server exchange.
	/// </summary>
	internal enum FrameKind
	{
		/// <summary>Client: its player's name, then whether a password follows, then the password.</summary>
		Join,
		/// <summary>Server: the client's player ID, then the session name.</summary>
		Accepted,
		/// <summary>Server: the password is missing or wrong.</summary>
		WrongPassword,
		/// <summary>Server: the session is full.</summary>
		SessionFull,
		/// <summary>Both: the sender's player ID (the server ignores the client's), then the packet's bytes.</summary>
		Data,
		/// <summary>Client: asks for the voice session.</summary>
		VoiceConnect,
		/// <summary>Server: the voice session's codec, empty when none runs.</summary>
		VoiceSession,
		/// <summary>Client: joins the voice session.</summary>
		VoiceJoin,
		/// <summary>Client: leaves the voice session.</summary>
		VoiceLeave,
		/// <summary>Server: the client has left the voice session.</summary>
		VoiceLeft,
		/// <summary>Server: the number of transmit targets, then each target.</summary>
		VoiceTargets,
		/// <summary>Server: the voice session has stopped.</summary>
		VoiceLost,
	}

	/// <summary>
	/// Runs actions one after another, in the order they were posted, on a background thread.
	/// </summary>
	internal class EventQueue
	{
		/// <summary>
		/// The actions not yet run.
		/// </summary>
		private Queue actions = new Queue();

		/// <summary>
		/// Held while an action runs.
		/// </summary>
		private object running = new object();

		/// <summary>
		/// The thread that runs the actions.
		/// </summary>
		private Thread thread;

		/// <summary>
		/// True once Stop was called.
		/// </summary>
		private volatile bool stopped = false;

		/// <summary>
		/// Starts the queue's thread.
		/// </summary>
		public EventQueue()
		{
			thread = new Thread(new ThreadStart(Run));
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Adds an action to run after those already posted; once stopped, drops it.
		/// </summary>
		public void Post(Action action)
		{
			lock(actions)
			{
				if(!stopped)
				{
					actions.Enqueue(action);
					Monitor.Pulse(actions);
				}
			}
		}

		/// <summary>
		/// Drops the actions not yet run and, unless called from an action, waits for the running one.
		/// </summary>
		public void Stop()
		{
			lock(actions)
			{
				stopped = true;
				actions.Clear();
				Monitor.Pulse(actions);
			}
			if(Thread.CurrentThread != thread)
			{
				lock(running)
				{
				}
			}
		}

		/// <summary>
		/// Runs the posted actions until the queue is stopped.
		/// </summary>
		private void Run()
		{
			while(true)
			{
				Action action;
				lock(actions)
				{
					while(actions.Count == 0 && !stopped)
					{
						Monitor.Wait(actions);
					}
					if(stopped)
					{
						return;
					}
					action = (Action)actions.Dequeue();
				}
				lock(running)
				{
					if(!stopped)
					{
						action();
					}
				}
			}
		}
	}

	/// <summary>
	/// A TCP connection that carries frames.
	/// </summary>
	internal class Connection
	{
		/// <summary>
		/// The connection's socket.
		/// </summary>
		private TcpClient tcp;

		/// <summary>
		/// The connection's stream.
		/// </summary>
		private NetworkStream stream;

		/// <summary>
		/// On a server: the ID of the connection's player, 0 until it has joined.
		/// </summary>
		public int PlayerID = 0;

		/// <summary>
		/// On a server: the name of the connection's player.
		/// </summary>
		public string Name = string.Empty;

		/// <summary>
		/// Wraps a connected socket.
		/// </summary>
		public Connection(TcpClient tcp)
		{
			this.tcp = tcp;
			tcp.NoDelay = true;
			stream = tcp.GetStream();
		}

		/// <summary>
		/// Starts a background thread that posts each arriving frame, then the connection's end, to a queue.
		/// </summary>
		/// <param name="queue">The queue that runs the handlers.</param>
		/// <param name="received">Handles a frame; its kind is already read.</param>
		/// <param name="ended">Handles the end of the connection.</param>
		public void Start(EventQueue queue, Action<Connection, FrameKind, NetworkPacket> received, Action<Connection> ended)
		{
			Thread thread = new Thread(delegate()
			{
				BinaryReader reader = new BinaryReader(stream);
				while(true)
				{
					NetworkPacket frame;
					FrameKind kind;
					try
					{
						int length = reader.ReadInt32();
						byte[] bytes = reader.ReadBytes(length);
						if(bytes.Length < length)
						{
							// The connection ended inside the frame.
							break;
						}
						frame = new NetworkPacket(bytes);
						kind = (FrameKind)frame.Read(typeof(FrameKind));
					}
					catch(IOException)
					{
						break;
					}
					catch(ObjectDisposedException)
					{
						break;
					}
					queue.Post(delegate { received(this, kind, frame); });
				}
				tcp.Close();
				queue.Post(delegate { ended(this); });
			});
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Sends a frame; a broken connection is left to the reading thread to notice.
		/// </summary>
		public void Write(NetworkPacket frame)
		{
			byte[] bytes = frame.ToArray();
			byte[] length = BitConverter.GetBytes(bytes.Length);
			lock(this)
			{
				try
				{
					stream.Write(length, 0, length.Length);
					stream.Write(bytes, 0, bytes.Length);
				}
				catch(IOException)
				{
				}
				catch(ObjectDisposedException)
				{
				}
			}
		}

		/// <summary>
		/// Shuts the connection down after the frame being written, if any; its reading thread then closes
		/// the socket and posts its end.
		/// </summary>
		public void Close()
		{
			lock(this)
			{
				try
				{
					tcp.Client.Shutdown(SocketShutdown.Both);
				}
				catch(SocketException)
				{
				}
				catch(ObjectDisposedException)
				{
				}
			}
		}

		/// <summary>
		/// Creates a frame of the given kind, to which its values are then written.
		/// </summary>
		public static NetworkPacket Frame(FrameKind kind)
		{
			NetworkPacket frame = new NetworkPacket();
			frame.Write(kind);
			return frame;
		}
	}
}
