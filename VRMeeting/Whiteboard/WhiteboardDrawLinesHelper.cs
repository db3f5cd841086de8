/*
 * Keeps the board's lines as WhiteboardLine objects on top of the base lines helper. A new local
 * line gets a fresh id and a colour. Copied or extended lines take the source's id and board.
 * Deleting a board walks a snapshot of the lines. Lines deleted before the web service gives them
 * an id are parked in a side table, so GetLine still finds them by id after they leave the base
 * collection.
 */
using System;
using System.Collections.Generic;
using Draw3D;
using UnityEngine;

namespace VRMeeting.Whiteboard
{
    /// <summary>
    /// The whiteboard lines the whiteboard device shows (a lines helper whose lines are whiteboard lines): creates the
    /// local user's new line, copies the others' lines in, and drops the lines of a board.
    /// </summary>
    public class WhiteboardDrawLinesHelper : PDSDrawLinesHelper
    {
        // Lines deleted before the web service gave them their id: the device still finds them when the id comes, so that
        // it deletes them at the web service too
        private readonly Dictionary<string, WhiteboardLine> deletedUnassignedLines = new Dictionary<string, WhiteboardLine>();

        public WhiteboardLine CreateWhiteboardLine(Color color)
        {
            WhiteboardLine line = new WhiteboardLine();
            // The "N" format gives 32 hex digits with no hyphens, so each local line id is unique
            // without asking the web service.
            line.lineId = Guid.NewGuid().ToString("N");
            line.color = color;
            AddLine(line, true);
            return line;
        }

        public new WhiteboardLine GetLine(string lineId)
        {
            WhiteboardLine line = base.GetLine(lineId) as WhiteboardLine;
            if (line == null)
            {
                // Falls back to lines deleted while still unassigned. TryGetValue leaves line null
                // when the id is in neither place, so callers get null for an unknown id.
                deletedUnassignedLines.TryGetValue(lineId, out line);
            }
            return line;
        }

        public new void DeleteLine(string lineId)
        {
            WhiteboardLine line = base.GetLine(lineId) as WhiteboardLine;
            // Only lines with no web-service id yet are parked, and only when the base helper
            // actually holds a WhiteboardLine with this id.
            if (line != null && line.assignedId == WhiteboardLine.InvalidId)
            {
                deletedUnassignedLines[lineId] = line;
            }
            base.DeleteLine(lineId);
        }

        public new WhiteboardLine CopyLine(Draw3DLine line, float simplifiedTolerence, float smoothPointSegmentLength)
        {
            // The new line takes only the id and board from the source. Its points come from
            // MergeTo before it is added, so it is added already complete.
            WhiteboardLine copied = NewLineLike(line);
            line.MergeTo(copied, simplifiedTolerence, smoothPointSegmentLength);
            AddLine(copied, true);
            return copied;
        }

        public new WhiteboardLine AddToLine(Draw3DLine line, float simplifiedTolerence, float smoothPointSegmentLength)
        {
            WhiteboardLine started = NewLineLike(line);
            // Unlike CopyLine, the empty line is added first and filled by AddTo afterwards.
            AddLine(started, true);
            line.AddTo(started, simplifiedTolerence, smoothPointSegmentLength);
            return started;
        }

        // Deletes every line drawn on the board (not as erased: the board opened again shows those the web service keeps)
        public void DeleteBoardLine(long boardId)
        {
            // Iterates a copy, so deleting lines does not change the collection being enumerated.
            // base.DeleteLine is used, so none of these lines go into the unassigned-line table.
            foreach (Draw3DLine line in new List<Draw3DLine>(Lines))
            {
                WhiteboardLine whiteboardLine = line as WhiteboardLine;
                if (whiteboardLine != null && whiteboardLine.boardId == boardId)
                {
                    base.DeleteLine(line.lineId);
                }
            }
        }

        private WhiteboardLine NewLineLike(Draw3DLine line)
        {
            WhiteboardLine whiteboardLine = line as WhiteboardLine;
            WhiteboardLine created = new WhiteboardLine();
            created.lineId = line.lineId;
            // A source that is not a WhiteboardLine gets WhiteboardLine.InvalidId as its board.
            created.boardId = whiteboardLine != null ? whiteboardLine.boardId : WhiteboardLine.InvalidId;
            return created;
        }
    }
}
