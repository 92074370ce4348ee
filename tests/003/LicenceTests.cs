using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Enterprise.Tests.Part3
{
	/// <summary>
	/// The licence gate of the conversion assistant: no registration is held on the test machine,
	/// so every check must refuse, without throwing, and the dialogs must show the unregistered state.
	/// </summary>
	public class LicenceTests
	{
		private static readonly Assembly App = typeof(Spire.TransKing.License.FormDesignerLicenseProvider).Assembly;
		private static readonly Type Protect = App.GetType("Spire.TransKing.License.FormDesignerProtect", true);

		private static object Call(Type type, string method, params object[] args)
		{
			return type.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);
		}

		private static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		[LicenseProvider(typeof(Spire.TransKing.License.FormDesignerLicenseProvider))]
		private class Guarded
		{
		}

		[Theory]
		[InlineData("not a serial")]                 // no Base64: used to throw FormatException
		[InlineData("AAAAAAAAAAAAAAAAAAAAAA==")]     // Base64 that does not decrypt
		public void Register_refuses_a_wrong_serial(string serial)
		{
			Assert.False((bool)Call(Protect, "Register", "someone", serial));
			Assert.False((bool)Call(Protect, "IsRegistrationValid", "someone", serial));
		}

		[Fact]
		public void A_stored_pattern_with_a_wrong_serial_is_refused()
		{
			string pattern = (string)Call(Protect, "encode", "someone" + "HRKRTO" + "AAAAAAAAAAAAAAAAAAAAAA==");
			Assert.False((bool)Call(Protect, "IsPatternValid", pattern));
			Assert.Equal("someone", (string)Call(Protect, "GetUserName", pattern));
			Assert.False((bool)Call(Protect, "IsPatternValid", new object[] { null }));
		}

		[Fact]
		public void The_licence_provider_grants_no_licence()
		{
			// The provider shows the About box once, as a reminder; the test skips the reminder, not the check.
			typeof(Spire.TransKing.License.FormDesignerLicenseProvider).GetField("IsAboutShowed", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
			License licence;
			Assert.False(LicenseManager.IsValid(typeof(Guarded), new Guarded(), out licence));
			Assert.Null(licence);
		}

		[Fact]
		public void About_shows_the_unregistered_state_and_Register_keeps_it()
		{
			Form about = (Form)Activator.CreateInstance(App.GetType("Spire.TransKing.Forms.AboutDataExport", true), true);
			about.GetType().GetField("m_DesignMode", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(about, true);
			try
			{
				about.Show(); // Load used to throw FormatException on the trial text
				Label version = Field<Label>(about, "lbVersion");
				Assert.Equal(System.Drawing.Color.Red, version.ForeColor);
				Assert.Contains("0 days", version.Text);
				Assert.True(Field<Control>(about, "btnRegister").Visible);
			}
			finally
			{
				about.Dispose();
			}

			Form register = (Form)Activator.CreateInstance(App.GetType("Spire.TransKing.Forms.frmRegister", true), true);
			try
			{
				Field<TextBox>(register, "txtUserName").Text = "someone";
				Field<TextBox>(register, "txtSN").Text = "not a serial";
				Assert.True(Field<Button>(register, "btnOK").Enabled);
				register.GetType().GetMethod("btnOK_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(register, new object[] { null, EventArgs.Empty });
				string pattern = (string)Call(Protect, "GetStringPatternFromRegistry", Microsoft.Win32.Registry.CurrentUser, "Software\\e-norsavex\\Spire.TransKing\\2.0\\");
				Assert.False((bool)Call(Protect, "IsPatternValid", pattern));
			}
			finally
			{
				register.Dispose();
			}
		}
	}
}
