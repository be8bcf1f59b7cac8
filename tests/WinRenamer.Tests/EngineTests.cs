using System.IO;
using LorreTor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WinRenamer.Tests
{
	public class EngineTests
	{
		static FileRenamer R(string name) { return new FileRenamer("/tmp", name); }

		[Fact]
		public void InsertAtColumn()
		{
			FileRenamer r = R("abc.txt");
			r.InsertText(false, "X", RenameType.Column, 1);
			Assert.Equal("aXbc.txt", r.NewName.Name);
			Assert.Equal(StatusLevelType.PreviewOk, r.StatusLevel);
		}
	}
}
