/*
 * Disposable package file exposing its root storage folder, with commit, save-to-stream and
 * load-from-file operations.
 */
using System;
using System.IO;

internal interface IPackageFile : IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	IStorageFolder RootStorage();

	void Commit();

	void SaveTo(Stream stream);

	void LoadFrom(string fileName);
}
