/*
 * Reads a version, a count and an entry size at the section start, then reads each entry. If
 * section is null, it returns early and Entries stays null.
 */
using System;

internal partial class EntryTable
{
        internal ushort Version;
        internal short Count;
        private int EntrySize;
        internal axn[] Entries;
        internal EntryTable(sprḘ reader, sprᜏ section, int mode)
        {
                if (section == null)
                {
                        return;
                }
                reader.ᜁ().Position = section.ᜃ;
                this.Version = reader.ᜅ();
                this.Count = reader.ᜄ();
                this.EntrySize = reader.ᜀ();
                this.Entries = new axn[this.Count];
                for (int i = 0; i < this.Count; i = (i + 1))
                {
                        // Entries begin 8 bytes past the section start and are spaced EntrySize
                        // apart. With EntrySize 12, entry 2 starts at start + 32.
                        reader.ᜁ().Position = section.ᜃ + 8 + (i * this.EntrySize);
                        axn entry = new axn();
                        entry.ᜀ = reader.ᜂ();
                        entry.ᜁ = reader.ᜂ();
                        entry.ᜂ = reader.ᜁ(mode);
                        this.Entries[i] = entry;
                }
        }
}
