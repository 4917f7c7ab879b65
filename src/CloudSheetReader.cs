/*
 * Downloads one sheet as CSV text, splits it into rows of cells and maps each row onto a new T by
 * reflection. ReadSheet drives the chain Download, Parse, Fill and SetMember/Convert; a failed
 * download, a bad status or a cell that fails to convert is logged and gives null for the whole
 * sheet. Nothing is cached, so each call downloads again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads one tab of the balance spreadsheet as CSV: the first row names the columns, every other
/// row becomes one T whose fields or properties of the same names are filled.
/// </summary>
public static class CloudSheetReader
{
    /// <summary>
    /// {0} is the sheet id, {1} the sheet name. The host points it at a local server.
    /// </summary>
    public static string AddressFormat = "https://docs.google.com/spreadsheets/d/{0}/gviz/tq?tqx=out:csv&sheet={1}";

    /// <summary>
    /// Send is synchronous, so a call can hold the calling thread for up to this long.
    /// </summary>
    private const float TimeoutSeconds = 5f;

    /// <summary>
    /// Returns null when the sheet cannot be downloaded or read.
    /// </summary>
    public static T[] ReadSheet<T>(string sheetId, string sheetName)
    {
        // Escaping keeps spaces or ampersands in a tab name inside the query, for example "My Tab"
        // becomes "My%20Tab".
        string csv = Download(string.Format(AddressFormat, Uri.EscapeDataString(sheetId), Uri.EscapeDataString(sheetName)));
        if (csv == null)
        {
            return null;
        }
        // One bad cell, such as an unknown enum name, rejects the whole sheet instead of giving a
        // partial array.
        try
        {
            return Fill<T>(Parse(csv));
        }
        catch (Exception e)
        {
            Debug.LogWarning("CloudSheetReader: sheet " + sheetName + " is unreadable: " + e.Message);
            return null;
        }
    }

    private static string Download(string address)
    {
        try
        {
            using (HttpClient client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromSeconds(TimeoutSeconds);
                // A timeout throws here and is caught below as a failed download.
                using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, address)))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        Debug.LogWarning("CloudSheetReader: " + address + " answered " + (int)response.StatusCode);
                        return null;
                    }
                    // Blocks until the body is read, matching the synchronous Send above.
                    return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("CloudSheetReader: " + address + " failed: " + e.Message);
            return null;
        }
    }

    private static T[] Fill<T>(List<List<string>> rows)
    {
        // Empty text yields null like a failed download, while a header with no data rows yields
        // an empty array.
        if (rows.Count == 0)
        {
            return null;
        }
        List<string> header = rows[0];
        List<T> items = new List<T>();
        for (int r = 1; r < rows.Count; r++)
        {
            // Rows of blank cells, such as trailing ",,," lines, make no item.
            if (rows[r].TrueForAll(string.IsNullOrWhiteSpace))
            {
                continue;
            }
            // T needs a public parameterless constructor.
            T item = (T)Activator.CreateInstance(typeof(T));
            // Cells past the header are ignored, and a short row leaves the rest of the members at
            // their defaults.
            for (int c = 0; c < header.Count && c < rows[r].Count; c++)
            {
                // An empty cell keeps the member's default value.
                if (rows[r][c].Length > 0)
                {
                    SetMember(item, header[c].Trim(), rows[r][c]);
                }
            }
            items.Add(item);
        }
        return items.ToArray();
    }

    private static void SetMember(object item, string column, string cell)
    {
        // Matching ignores case, so a column "movespeed" fills a field "moveSpeed"; a field wins
        // over a property, and unknown columns are skipped.
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
        FieldInfo field = item.GetType().GetField(column, flags);
        if (field != null)
        {
            field.SetValue(item, Convert(cell, field.FieldType));
            return;
        }
        PropertyInfo property = item.GetType().GetProperty(column, flags);
        // Read-only properties are skipped.
        if (property != null && property.CanWrite)
        {
            property.SetValue(item, Convert(cell, property.PropertyType));
        }
    }

    private static object Convert(string cell, Type type)
    {
        CultureInfo invariant = CultureInfo.InvariantCulture;
        // Strings keep their spaces; every other type is trimmed before parsing.
        if (type == typeof(string))
        {
            return cell;
        }
        cell = cell.Trim();
        if (type.IsEnum)
        {
            return Enum.Parse(type, cell, true);
        }
        if (type == typeof(bool))
        {
            // Only "1" or "true" in any case is true; "yes" gives false.
            return cell == "1" || cell.Equals("true", StringComparison.OrdinalIgnoreCase);
        }
        if (type == typeof(int))
        {
            // Parsed as a double and rounded half to even, so "2.5" gives 2 and "3.5" gives 4.
            return (int)Math.Round(double.Parse(cell, NumberStyles.Float, invariant));
        }
        if (type == typeof(float))
        {
            // The invariant culture needs a decimal point, so "1,5" does not read as one and a
            // half.
            return float.Parse(cell, NumberStyles.Float, invariant);
        }
        return System.Convert.ChangeType(cell, type, invariant);
    }

    /// <summary>
    /// Splits CSV text into rows of cells; quoted cells may hold commas, line breaks and doubled
    /// quotes.
    /// </summary>
    private static List<List<string>> Parse(string csv)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < csv.Length; i++)
        {
            char ch = csv[i];
            if (quoted)
            {
                if (ch != '"')
                {
                    cell.Append(ch);
                }
                else if (i + 1 < csv.Length && csv[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else
                {
                    // Text after the closing quote still joins the same cell up to the next comma.
                    quoted = false;
                }
            }
            else if (ch == '"')
            {
                // A quote opens quoting anywhere in an unquoted cell, not only at its start.
                quoted = true;
            }
            else if (ch == ',')
            {
                row.Add(cell.ToString());
                cell.Clear();
            }
            else if (ch == '\n' || ch == '\r')
            {
                // "\r\n" counts as one break, and a lone "\r" also ends a row.
                if (ch == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n')
                {
                    i++;
                }
                row.Add(cell.ToString());
                cell.Clear();
                rows.Add(row);
                row = new List<string>();
            }
            else
            {
                cell.Append(ch);
            }
        }
        // Keeps a last row that has no line break after it; a trailing break leaves nothing
        // pending.
        if (cell.Length > 0 || row.Count > 0)
        {
            row.Add(cell.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
