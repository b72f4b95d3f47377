/*
 * Reads the tab-separated text file named by the first argument and writes it to a new worksheet
 * called "Produser" in an Excel file at the second argument's path. Each line becomes a row and
 * each tab-separated field becomes a text cell. Any existing output file is deleted first, so a
 * new workbook is built. On failure the message goes to standard error and the exit code is 1. A
 * wrong argument count or a missing input file ends the program silently with exit code 0.
 */
using System;
using System.IO;
using OfficeOpenXml;

namespace ExcelTekstKonverter
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length == 2)
            {
                FileInfo afi = new FileInfo(args[0]);
                if (afi.Exists)
                {
                    try
                    {
                        // Deleting the old output means ExcelPackage starts an empty workbook
                        // instead of opening the previous one.
                        FileInfo oldfi = new FileInfo(args[1]);
                        oldfi.Delete();
                        FileInfo fi = new FileInfo(args[1]);
                        using (ExcelPackage ep = new ExcelPackage(fi))
                        {
                            ExcelWorksheet ws = ep.Workbook.Worksheets.Add("Produser");
                            using StreamReader sr = new StreamReader(args[0]);
                            String s = sr.ReadLine();
                            // i is the 1-based row number, and an empty line still advances it,
                            // which leaves a blank row.
                            for (int i = 1; s != null;i++)
                            {
                                // Each pass removes one field or one leading tab from the front of
                                // s, and j advances in both cases. So a tab that follows another
                                // tab skips a column: "a\t\tb" fills columns 1 and 3.
                                for (int j = 1; s.Length > 0; j++)
                                {
                                    int n = s.IndexOf("\t");
                                    if (n == -1)
                                    {
                                        ws.Cells[i, j].Value = s;
                                        s = "";
                                    }
                                    else if (n == 0)
                                    {
                                        if (s.Length == 1)
                                            s = "";
                                        else
                                            s = s.Substring(1, s.Length - 1);
                                    }
                                    else
                                    {
                                        ws.Cells[i, j].Value = s.Substring(0, n);
                                        // A trailing tab ends the line without adding an empty
                                        // cell.
                                        if (n == s.Length - 1)
                                            s = "";
                                        else
                                            s = s.Substring(n + 1, s.Length - n - 1);
                                    }
                                }
                                s = sr.ReadLine();
                            }
                            sr.Close();
                            // Nothing is written to the output path until this call, after every
                            // input line has been read.
                            ep.Save();
                        }
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e.Message);
                        Environment.ExitCode = 1;
                    }
                }
            }
        }
    }
}
