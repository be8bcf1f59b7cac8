using System;

namespace WinRenamer
{
	/// <summary>
	/// A panel that applies its rename to each file of the preview.
	/// </summary>
	public interface IRenamePanel
	{
		void Rename(LorreTor.FileRenamer renamer, int index, bool isExtIncluded);
		void Reset();
		event EventHandler PreviewChanged;
		void OnPreviewChanged();
	}
}
