/*
 * Holds the CoIP Manager session settings and moves them to and from an XML file through
 * XmlSerializer. Each public property maps one field to an XML element of the same name. The
 * constructor supplies the value kept for any element a file leaves out. Load reads a file into a
 * fresh instance and Save writes the current one. Both parameterless forms use
 * GetDefaultSettingsPath, so a save followed by a load reaches the same per-user file.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Microsoft.DirectX.DirectPlay.Voice;

namespace CoIP
{
	/// <summary>
	/// アプリケーションの設定を保存/読み込む時に使用するデータを格納するオブジェクト
	/// </summary>
	public class ManagerSettings
	{
		private string sessionName;
		private int portNumber;
		private string password;
		private int maxPlayer;
		private string logFilePath;
		private int bufferQuality;
		private int bufferAggressiveness;
		private string audioCodec;
		private SessionType sessionType;

		[XmlElement("SessionName")]
		public string SessionName
		{
			get
			{
				return this.sessionName;
			}
			set
			{
				this.sessionName = value;
			}
		}

		[XmlElement("PortNumber")]
		public int PortNumber
		{
			get
			{
				return this.portNumber;
			}
			set
			{
				this.portNumber = value;
			}
		}

		[XmlElement("Password")]
		public string Password
		{
			get
			{
				return this.password;
			}
			set
			{
				this.password = value;
			}
		}

		[XmlElement("MaxPlayer")]
		public int MaxPlayer
		{
			get
			{
				return this.maxPlayer;
			}
			set
			{
				this.maxPlayer = value;
			}
		}

		[XmlElement("LogFilePath")]
		public string LogFilePath
		{
			get
			{
				return this.logFilePath;
			}
			set
			{
				this.logFilePath = value;
			}
		}

		[XmlElement("BufferQuality")]
		public int BufferQuality
		{
			get
			{
				return this.bufferQuality;
			}
			set
			{
				this.bufferQuality = value;
			}
		}

		[XmlElement("BufferAggressiveness")]
		public int BufferAggressiveness
		{
			get
			{
				return this.bufferAggressiveness;
			}
			set
			{
				this.bufferAggressiveness = value;
			}
		}

		[XmlElement("AudioCodec")]
		public string AudioCodec
		{
			get
			{
				return this.audioCodec;
			}
			set
			{
				this.audioCodec = value;
			}
		}

		[XmlElement("SessionType")]
		public SessionType SessionType
		{
			get
			{
				return this.sessionType;
			}
			set
			{
				this.sessionType = value;
			}
		}

		/// <summary>
		/// ManagerSettings クラスの新しいインスタンスを初期化します
		/// </summary>
		public ManagerSettings()
		{
			// These defaults stay in place for any element missing from a loaded file, because
			// XmlSerializer builds the object through this constructor before it fills in the
			// elements.
			this.sessionName = "My Session";
			this.portNumber = 2502;
			this.password = "";
			this.maxPlayer = 32;
			this.logFilePath = "";
			this.bufferQuality = 0;
			this.bufferAggressiveness = 0;
			this.audioCodec = "MS-ADPCM";
			this.sessionType = SessionType.Mixing;
		}

		/// <summary>
		/// CoIP Managerの設定を読み込みます。
		/// </summary>
		public ManagerSettings Load()
		{
			return this.Load(GetDefaultSettingsPath());
		}

		/// <summary>
		/// CoIP Managerの設定を読み込みます。
		/// </summary>
		/// <param name="path">設定を保存したファイルのパス</param>
		public ManagerSettings Load(string path)
		{
			XmlSerializer xs=new XmlSerializer(typeof(ManagerSettings));

			// The file is read as UTF-8, which matches the BOM-less UTF-8 that Save writes. A
			// missing file or folder throws FileNotFoundException or DirectoryNotFoundException
			// here, before any parsing starts.
			StreamReader sr=new StreamReader(
				path,
				new UTF8Encoding(false));
			XmlTextReader xtr=new XmlTextReader(sr);
			try
			{
				// The result is a new ManagerSettings built from the file; the instance Load is
				// called on keeps its own values.
				return (ManagerSettings)xs.Deserialize(xtr);
			}
			finally
			{
				// Closing the XmlTextReader also closes the StreamReader beneath it, so the file
				// handle is released even when Deserialize throws on malformed XML.
				xtr.Close();
			}
		}

		/// <summary>
		/// このインスタンスにあるCoIP Managerの設定を保存します。
		/// </summary>
		public void Save()
		{
			this.Save(GetDefaultSettingsPath());
		}

		/// <summary>
		/// このインスタンスにあるCoIP Managerの設定を保存します。
		/// </summary>
		/// <param name="path">設定ファイルのパス</param>
		public void Save(string path)
		{
			// Every missing folder on the path is created first, so the first save on a new
			// profile can succeed; folders that already exist are left as they are.
			Directory.CreateDirectory(Path.GetDirectoryName(path));

			XmlSerializer xs=new XmlSerializer(typeof(ManagerSettings));

			// The false argument truncates any earlier file, so elements from an older save never
			// survive a new one.
			StreamWriter sw=new StreamWriter(
				path,
				false,
				new UTF8Encoding(false));
			XmlTextWriter xtw=new XmlTextWriter(sw);
			// Indented output puts one element on each line.
			xtw.Formatting=Formatting.Indented;

			try
			{
				xs.Serialize(xtw, this);
			}
			finally
			{
				xtw.Close();
			}
		}

		/// <summary>
		/// CoIP Manager の復元に使用する設定が保存されているパスを取得します
		/// </summary>
		/// <returns>CoIP Manager の設定を保持するファイル パス</returns>
		public static string GetDefaultSettingsPath()
		{
			// The nested Combine calls build the path in order, giving <ApplicationData>\CoIP\CoIP
			// Manager\Settings.xml for the current user.
			return Path.Combine(Path.Combine(
				Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
				"CoIP"),
				"CoIP Manager"),
				"Settings.xml");
		}
	}
}
