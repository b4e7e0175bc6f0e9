// Stand-in for the LORMETRO table widget (LORMETRO.Widgets.Table): columns and rows of text kept in
// memory; once the render engine is started the rows are what the table shows (Dump prints them).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LORMETRO.Widgets.Table
{
    public class Column
    {
        public enum HorAlignment { LEFT, CENTER }

        public int idx;
        public string header;
        public Sprite headerIcon;
        public float minWidth;
        public float maxWidth;
        public HorAlignment horAlignment = HorAlignment.LEFT;
    }

    public class Datum
    {
        public string uid;
        public List<string> elements = new List<string>();

        public static Datum Body(string uid)
        {
            return new Datum { uid = uid };
        }
    }

    /// <summary>A cell being edited; losing focus ends the edit.</summary>
    public class InputCell : MonoBehaviour
    {
        public Table table;

        public void removeFocus(bool keepValue)
        {
            if (table != null && table.inputCell == this)
                table.inputCell = null;
        }
    }

    public class Table : MonoBehaviour
    {
        public ScrollRect bodyScroller;
        public List<Column> columns = new List<Column>();
        public List<Datum> data = new List<Datum>();
        public InputCell inputCell;
        public bool isRendering { get; private set; }
        Action<Datum, Column> onSelected;

        public void reset()
        {
            columns.Clear();
            data.Clear();
            onSelected = null;
            inputCell = null;
            isRendering = false;
        }

        public Column addTextColumn(string header, Sprite headerIcon, float minWidth, float maxWidth)
        {
            var c = new Column { idx = columns.Count, header = header, headerIcon = headerIcon, minWidth = minWidth, maxWidth = maxWidth };
            columns.Add(c);
            return c;
        }

        public bool initialize(Action<Datum, Column> onSelected)
        {
            this.onSelected = onSelected;
            return true;
        }

        public void startRenderEngine()
        {
            isRendering = true;
        }

        /// <summary>The shown rows, one string per column (empty rows until the render engine runs).</summary>
        public List<string[]> rows
        {
            get
            {
                var r = new List<string[]>();
                if (!isRendering)
                    return r;
                foreach (Datum d in data)
                {
                    var cells = new string[Math.Max(columns.Count, d.elements.Count)];
                    for (int i = 0; i < cells.Length; i++)
                        cells[i] = i < d.elements.Count ? d.elements[i] : string.Empty;
                    r.Add(cells);
                }
                return r;
            }
        }

        /// <summary>The shown table as text lines: headers (when any is set), then one line per row.</summary>
        public List<string> Dump()
        {
            var lines = new List<string>();
            if (isRendering && columns.Exists(c => !string.IsNullOrEmpty(c.header)))
                lines.Add(string.Join(" | ", columns.ConvertAll(c => c.header ?? string.Empty)));
            foreach (string[] r in rows)
                lines.Add(string.Join(" | ", r));
            return lines;
        }
    }
}
