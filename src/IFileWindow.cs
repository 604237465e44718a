/*
 * Contract for a file dialog that is configured with extensions, icons, mode and OK or cancel
 * callbacks, then opened, and that exposes the chosen paths.
 */
using UnityEngine;
using System;

public interface IFileWindow
{
	void Open();

	void SetFileEndsWith(string[] fileEndsWith);
	void SetFileIcons(string[] icons);
	void SetSaveOrOpen(bool SaveOrOpen);

	void SetCancelAction(Action onCancel);
	void SetOkAction(Action onOK);

	string CurrentSaveName { get; set; }

	string CurrentOpenPath { get; }
	string CurrentSavePath { get; }
	bool FileOrDirectory { get; }
}
