/*
 * Holds a child anchor as four signed 32-bit values in the order left, top, right, bottom. Read
 * consumes them from the stream in that order and Write emits them in the same order, so a value
 * written by one is read back by the other unchanged.
 */
using System;
using System.IO;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

    [MsoUnknownAttribute(MsoRecords.msofbtChildAnchor)]
    [CLSCompliant(false)]
	internal class ChildAnchorRecord : RawRecordBase {
	    private int left, top, right, bottom;

        public int Left {
            
            get { return left; }
            set { left = value; }
        }

        public int Top {
            get { return top; }
            set { top = value; }
        }


        public int Right {
            get { return right; }
            set { right = value; }
        }

        public int Bottom {
            get { return bottom; }
            set { bottom = value; }
        }


        public ChildAnchorRecord(RawRecordBase parent) : base(parent) {}

        public ChildAnchorRecord (RawRecordBase parent, byte []buf, int pos) : base(parent, buf, pos) {
        }

        public override void Write(Stream stream, int shapeType, System.Collections.Generic.List<int> listContBegins, System.Collections.Generic.List<System.Collections.Generic.List<BiffRecordRaw>> continueRecords)
        {
            // The length is four 4-byte values, set before writing whatever the shape type or
            // continuation lists passed in.
            m_iLength = 16;
            WriteInt32(stream, left);
            WriteInt32(stream, top);
            WriteInt32(stream, right);
            WriteInt32(stream, bottom); 

        }

        public override void Read(Stream stream)
        {
            left = ReadInt32(stream);
            top = ReadInt32(stream);
            right = ReadInt32(stream);
            bottom = ReadInt32(stream);
        }
    }
