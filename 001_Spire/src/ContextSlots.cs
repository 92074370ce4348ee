/*
 * Keeps references to a blob, header, list, packed int list, int source, storage builder and block
 * table. Attach is overloaded by parameter type, so the argument's static type decides which
 * single field is overwritten.
 */
using System.Collections;

#pragma warning disable 1591

internal class ContextSlots
	{
		BinaryBlob2 blob;
		CompoundFileHeader header;
		ArrayList items;
		PackedIntList packedList;
		IIntSource intSource;
		OleStorageBuilder storageBuilder;
		BlockIntTable blockTable;

		public ContextSlots()
		{
		}

		/// <summary>Initializes a new instance of the ContextSlots class.</summary>
		public ContextSlots(BinaryBlob2 A_0)
		{
			blob = A_0;
		}

		public void Attach(BinaryBlob2 A_0)
		{
			blob = A_0;
		}

		public void Attach(BlockIntTable A_0)
		{
			blockTable = A_0;
		}

		public void Attach(OleStorageBuilder A_0)
		{
			storageBuilder = A_0;
		}

		public void Attach(CompoundFileHeader A_0)
		{
			header = A_0;
		}

		/// <summary>
		/// Passing a bare null to Attach matches several overloads, so it needs a cast to compile.
		/// </summary>
		public void Attach(ArrayList A_0)
		{
			items = A_0;
		}

		public void Attach(PackedIntList A_0)
		{
			packedList = A_0;
		}

		public void Attach(IIntSource A_0)
		{
			intSource = A_0;
		}

		public void Detach()
		{
		}
	}
