/*
 * Scans the input once, character by character, building the current cell in a StringBuilder and
 * the current row in a list. Commas close cells and line ends close rows. A quote switches to
 * literal mode, where only a doubled quote or a closing quote is special. Blank lines produce no
 * row, and rows may differ in cell count.
 */
using System.Collections.Generic;
using System.Text;

namespace CommonComponent
{
    /// <summary>
    /// CSV parser: rows by line, cells by comma; a quoted cell may hold commas, line breaks and doubled quotes.
    /// </summary>
    public static class CsvParser2
    {
        public static string[][] Parse(string input)
        {
            List<string[]> rows = new List<string[]>();
            List<string> cells = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool inQuotes = false;
            bool rowHasContent = false;
            // A null input throws here, on input.Length.
            for (int i = 0; i < input.Length; i++)
            {
                char c = input[i];
                if (inQuotes)
                {
                    // Inside quotes, a doubled quote is an escaped quote, and i++ skips its second
                    // half.
                    if (c == '"' && i + 1 < input.Length && input[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        inQuotes = false;
                    }
                    else
                    {
                        cell.Append(c);
                    }
                    continue;
                }
                // A quote opens literal mode anywhere in a cell, not only at its start. For
                // example, a"b,c"d reads as the single cell ab,cd.
                if (c == '"')
                {
                    inQuotes = true;
                    // Marks the row, so a line holding only an empty quoted cell still produces a
                    // row.
                    rowHasContent = true;
                }
                else if (c == ',')
                {
                    cells.Add(cell.ToString());
                    cell.Length = 0;
                    rowHasContent = true;
                }
                else if (c == '\r' || c == '\n')
                {
                    // CR LF counts as a single line end, and a lone CR or LF also ends a row.
                    if (c == '\r' && i + 1 < input.Length && input[i + 1] == '\n')
                    {
                        i++;
                    }
                    // A line with no comma, quote or text is dropped. A line holding only a comma
                    // gives two empty cells.
                    if (rowHasContent || cell.Length > 0)
                    {
                        cells.Add(cell.ToString());
                        rows.Add(cells.ToArray());
                    }
                    cells.Clear();
                    cell.Length = 0;
                    rowHasContent = false;
                }
                else
                {
                    cell.Append(c);
                    rowHasContent = true;
                }
            }
            // Flushes the last row when the input has no final line end. An unclosed quote simply
            // runs to the end of the input.
            if (rowHasContent || cell.Length > 0)
            {
                cells.Add(cell.ToString());
                rows.Add(cells.ToArray());
            }
            return rows.ToArray();
        }
    }
}
