/*
 * Keeps two command lists for undo and redo and moves each command from one to the other as it is
 * undone or redone. BeginModify raises a counter, and until EndModify, Add stamps every added
 * command with that value. UndoGroup and RedoGroup use these stamps to replay a run of commands
 * that share one stamp as a single step. An InvalidOperationException raised while moving commands
 * is caught and its message written to the console.
 */
using System;

internal class CommandManager
{
	private bool enableRecordCommands;
	internal bool disableCommands;
	private uint modifyFlag;
	private bool firstEdit;
	private bf undoCommands = new bf();
	private bf redoCommands = new bf();

	internal CommandManager()
	{
	}

	//执行添加命令
	internal void Add(CommandBase command)
	{
		if (command == null)
			return;

		// Outside a BeginModify/EndModify pair the command keeps ModifyFlag 0, which the group
		// methods treat as a group of one.
		if (firstEdit)
		{
			//修改标志
			command.ModifyFlag = modifyFlag;
		}

		undoCommands.ᜄ();
		redoCommands.ᜀ(command);
	}

	public void Undo()
	{
		try
		{
			if (undoCommands.ᜂ() <= 0)
				return;

			//取出
			CommandBase cmd = undoCommands.ᜃ();
			if (cmd == null)
				return;

			cmd.Undo();
			redoCommands.ᜀ(cmd);
		}
		catch (InvalidOperationException ex)
		{
			System.Console.WriteLine(ex.Message);
		}
	}

	public void Redo()
	{
		try
		{
			if (redoCommands.ᜂ() <= 0)
				return;

			//取出
			CommandBase cmd = redoCommands.ᜃ();
			if (cmd == null)
				return;

			cmd.Redo();
			undoCommands.ᜀ(cmd);
		}
		catch (InvalidOperationException ex)
		{
			System.Console.WriteLine(ex.Message);
		}
	}

	public void UndoGroup()
	{
		try
		{
			uint flag = 0;
			do
			{
				if (undoCommands.ᜂ() <= 0)
				{
					flag = 0;
				}
				else
				{
					// Peeks at the top command without removing it. The first command fixes the
					// stamp, and the loop stops at the first command with another stamp or when
					// the list is empty; for example, stamps 3, 3, 2 from the top undo two
					// commands.
					CommandBase cmd = undoCommands.ᜁ();
					if (cmd != null)
					{
						// A stamp of 0 leaves flag at 0, so that command alone is undone and the
						// loop then ends.
						if (flag == 0)
							flag = cmd.ModifyFlag;

						if (cmd.ModifyFlag != flag)
						{
							flag = 0;
						}
						else
						{
							undoCommands.ᜃ();
							cmd.Undo();
							redoCommands.ᜀ(cmd);
						}
					}
				}
			}
			while (flag > 0);
		}
		catch (InvalidOperationException ex)
		{
			System.Console.WriteLine(ex.Message);
		}
	}

	public void RedoGroup()
	{
		try
		{
			uint flag = 0;
			do
			{
				if (redoCommands.ᜂ() <= 0)
				{
					flag = 0;
				}
				else
				{
					CommandBase cmd = redoCommands.ᜁ();
					if (cmd != null)
					{
						if (flag == 0)
							flag = cmd.ModifyFlag;

						if (cmd.ModifyFlag != flag)
						{
							flag = 0;
						}
						else
						{
							redoCommands.ᜃ();
							cmd.Redo();
							undoCommands.ᜀ(cmd);
						}
					}
				}
			}
			while (flag > 0);
		}
		catch (InvalidOperationException ex)
		{
			System.Console.WriteLine(ex.Message);
		}
	}

	public void ClearAll()
	{
		ClearUndo();
		ClearRedo();
	}

	//清除用于Undo的那些命令
	internal void ClearUndo()
	{
		undoCommands.ᜄ();
	}

	//清除用于Redo的那些命令
	internal void ClearRedo()
	{
		redoCommands.ᜄ();
	}

	public int UndoCount
	{
		get
		{
			return undoCommands.ᜂ();
		}
	}

	public int RedoCount
	{
		get
		{
			return redoCommands.ᜂ();
		}
	}

	public int ModifiedIndex
	{
		get
		{
			return redoCommands.ᜅ();
		}
		set
		{
			// Zero and negative values are ignored.
			if (value > 0)
				redoCommands.ᜀ(value);
		}
	}

	public bool EnableRecord
	{
		get
		{
			return enableRecordCommands;
		}
		set
		{
			enableRecordCommands = value;
		}
	}

	//设置后不能记录
	public void DisableRecording()
	{
		disableCommands = true;
	}

	//设置后可以记录
	public void EnableRecording()
	{
		disableCommands = false;
	}

	public void BeginModify()
	{
		// The first BeginModify gives stamp 1, so grouped edits get stamps other than the 0 of
		// ungrouped commands.
		modifyFlag++;
		firstEdit = true;
	}

	public void EndModify()
	{
		firstEdit = false;
	}

	internal void Prepare(Worksheet2 sheet, int row, int col)
	{
		redoCommands.ᜀ(sheet, row, col);
		undoCommands.ᜀ(sheet, row, col);
	}
}
