/*
 * Disposable contract for a container of named streams and nested folders. Its members open,
 * create, delete, test for and list entries, return the folder's path, rename by name, and take in
 * a folder or stream from elsewhere.
 */
using System;

internal interface IStorageFolder : IDisposable
{
	StorageStream OpenStream(string name);

	StorageStream CreateStream(string name);

	void DeleteElement(string name);

	bool ElementExists(string name);

	IStorageFolder OpenFolder(string name);

	IStorageFolder CreateFolder(string name);

	void Rename(string name);

	bool HasFolder(string name);

	[System.Runtime.CompilerServices.SpecialName]
	string[] StreamNames();

	[System.Runtime.CompilerServices.SpecialName]
	string[] FolderNames();

	[System.Runtime.CompilerServices.SpecialName]
	string FolderPath();

	void Adopt(IStorageFolder folder);

	void ImportStream(StorageStream stream);
}
