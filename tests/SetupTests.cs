/*
 * Runs mDxSetup's non-public static Main by reflection with a quoted install folder. It checks
 * that a RunOnce value named mDxSetup holds a quiet msiexec install of the redistributable from
 * that folder, logging beside it.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace CoIP.Tests
{
	/// <summary>
	/// mDxSetup, in the test run's own registry.
	/// </summary>
	public class SetupTests : ProgramTest
	{
		[Fact]
		public void SchedulesTheRedistributableInstall()
		{
			// CreateSubKey opens or creates the key, so the read below works whether or not
			// RunOnce existed before.
			RegistryKey runOnce = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce");
			MethodInfo main = Assembly.Load("mDxSetup").GetType("mDxSetup.mDxSetup").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);

			// The folder argument arrives wrapped in quotes; the expected command uses the folder
			// without them, inside its own quotes around each path.
			main.Invoke(null, new object[] { new string[] { "\"C:\\Program Files\\CoIP\"" } });

			Assert.Equal("msiexec /qn /i \"C:\\Program Files\\CoIP\\DirectX\\mdxredist.msi\" /L* \"C:\\Program Files\\CoIP\\mdxredist.log\"", runOnce.GetValue("mDxSetup"));
		}
	}
}
