/*
 * Turns CSV text into a two-dimensional string array, as [row, column]. SplitCsvGrid splits the
 * text on '\n', runs the SplitCsvLine regex over every line to find the widest row, then fills a
 * grid. That grid is one row shorter than the line count and one column narrower than the widest
 * row.
 */
using UnityEngine;
using System.Linq;
using System.Text.RegularExpressions;

public class LibCsvParser : MonoBehaviour
{

    public static string[,] CSVLoad(ref TextAsset csvtext)
    {
        return SplitCsvGrid(csvtext.text);
    }

    public static string[,] CSVLoad(string csvtext)
    {
        return SplitCsvGrid(csvtext);
    }

    public static string[,] SplitCsvGrid(string csvText)
    {
        string[] lines = csvText.Split("\n"[0]);

        int width = 0;

        for (int i = 0; i < lines.Length; i++)
        {
            string[] row = SplitCsvLine(lines[i]);
            width = Mathf.Max(width, row.Length);
        }

        // 要素数分のサイズで配列を作る
        string[,] outputStr = new string[lines.Length - 1, width - 1];

        // Rows and columns each stop one short, which fits the smaller array. Cells past a short
        // row's fields stay null, and doubled quotes become single quotes.
        for (int y = 0; y < lines.Length - 1; y++)
        {
            string[] row = SplitCsvLine(lines[y]);
            for (int x = 0; x < row.Length - 1; x++)
            {
                outputStr[y, x] = row[x];

                // 二重引用符を削除
                outputStr[y, x] = outputStr[y, x].Replace("\"\"", "\"");
            }
        }

        return outputStr;
    }

    // 1行をカンマ区切りで配列にして返却
    public static string[] SplitCsvLine(string line)
    {
        return (from Match m in Regex.Matches(line,
            @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
            RegexOptions.ExplicitCapture)
            select m.Groups[1].Value).ToArray();
    }
}
