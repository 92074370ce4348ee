using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Enterprise.Tests.Part3
{
	/// <summary>The jobs of the main window, through frmMain's own methods (the ones its buttons call).</summary>
	public class MainWindowTests : IDisposable
	{
		private readonly string dir = Path.Combine(Path.GetTempPath(), "t003-main-" + Guid.NewGuid().ToString("N"));
		private readonly WindowsApplication4.frmMain form = new WindowsApplication4.frmMain();

		public MainWindowTests()
		{
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			form.Dispose();
			Directory.Delete(dir, true);
		}

		private static object Call(object owner, string method, params object[] args)
		{
			return owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);
		}

		private static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		private ListView List { get { return Field<ListView>(form, "lstProjects"); } }

		private string Project(string name)
		{
			return Path.Combine(dir, "src", name + ".vbp");
		}

		[Fact]
		public void Added_projects_are_listed_and_removing_one_renumbers_the_rest()
		{
			Assert.Equal(0, Call(form, "AddVBProjectFile", Project("Alpha")));
			Assert.Equal(1, Call(form, "AddVBProjectFile", Project("Beta")));
			Assert.Equal("Alpha", List.Items[0].SubItems[1].Text);
			Assert.Equal(Project("Beta"), List.Items[1].SubItems[4].Text);

			Call(form, "RemoveVBProjectFile", 0);

			Assert.Single(List.Items);
			Assert.Equal("Beta", List.Items[0].SubItems[1].Text);
			Assert.Equal("1", List.Items[0].Text);
		}

		[Fact]
		public void A_saved_project_list_loads_back_into_a_new_window()
		{
			Call(form, "AddVBProjectFile", Project("Alpha"));
			Call(form, "AddVBProjectFile", Project("Beta"));
			string file = Path.Combine(dir, "list.xml");

			Call(form, "SaveProjectListToFile", file);
			using (WindowsApplication4.frmMain other = new WindowsApplication4.frmMain())
			{
				Call(other, "LoadProjectListFromFile", file);
				ListView loaded = Field<ListView>(other, "lstProjects");
				Assert.Equal(2, loaded.Items.Count);
				for (int i = 0; i < 2; i++)
					for (int column = 0; column < 5; column++)
						Assert.Equal(List.Items[i].SubItems[column].Text, loaded.Items[i].SubItems[column].Text);
			}
		}

		[Fact]
		public void The_detail_panel_shows_the_selected_project()
		{
			Call(form, "AddVBProjectFile", Project("Alpha"));
			Call(form, "AddVBProjectFile", Project("Beta"));
			Assert.NotEqual(IntPtr.Zero, List.Handle); // the list reports its selection once it has a window
			List.Items[1].Selected = true;

			Call(form, "lstProjects_SelectedIndexChanged", null, EventArgs.Empty);

			Assert.Equal("Beta", Field<Label>(form, "lblProjectName").Text);
			Assert.Equal(Project("Beta"), Field<Label>(form, "lblProjectPath").Text);
		}

		[Fact]
		public void A_project_counts_as_converted_once_its_csproj_stands_in_the_output_folder()
		{
			Field<TextBox>(form, "txtOutput").Text = Path.Combine(dir, "out");
			Assert.False((bool)Call(form, "GetProjectConverted", Project("Alpha")));

			Directory.CreateDirectory(Path.Combine(dir, "out", "Alpha"));
			File.WriteAllText(Path.Combine(dir, "out", "Alpha", "Alpha.csproj"), "<Project />");

			Assert.True((bool)Call(form, "GetProjectConverted", Project("Alpha")));
		}
	}
}
