/*
 * Each test writes a text file into its own temporary directory, runs the converter in-process
 * through its assembly's entry point, and reads the resulting workbook back with EPPlus. Read
 * flattens the "Produser" sheet to text so results compare as strings, and Dispose deletes the
 * directory recursively.
 */
using System;
using System.IO;
using System.Reflection;
using OfficeOpenXml;
using Xunit;

namespace ExcelTekstKonverter.Tests
{
    public class ProgramTests : IDisposable
    {
        readonly string dir = Directory.CreateTempSubdirectory().FullName;
        string Input => Path.Combine(dir, "in.txt");
        string Output => Path.Combine(dir, "out.xlsx");

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Wrapping args in an object array passes it as the single string-array argument rather
        /// than spreading it.
        /// </summary>
        static void Run(params string[] args) =>
            Assembly.Load("ExcelTekstKonverter").EntryPoint.Invoke(null, new object[] { args });

        string Convert(string text)
        {
            File.WriteAllText(Input, text);
            Run(Input, Output);
            return Read();
        }

        // The sheet's cells joined by tabs, its rows by newlines.
        string Read()
        {
            using (ExcelPackage ep = new ExcelPackage(new FileInfo(Output)))
            {
                ExcelWorksheet ws = ep.Workbook.Worksheets["Produser"];
                // Every row is padded to the widest used column, so shorter lines gain trailing
                // tabs.
                string[] rows = new string[ws.Dimension.End.Row];
                for (int i = 1; i <= rows.Length; i++)
                {
                    string[] cells = new string[ws.Dimension.End.Column];
                    for (int j = 1; j <= cells.Length; j++)
                        cells[j - 1] = ws.Cells[i, j].Text;
                    rows[i - 1] = String.Join("\t", cells);
                }
                return String.Join("\n", rows);
            }
        }

        [Fact]
        public void LinesBecomeRowsAndFieldsColumns()
        {
            // Lines of 3, 4, 0 and 2 fields give four rows of four cells each.
            Assert.Equal("a\tb\tc\t\n\tx\t\ty\n\t\t\t\ng\t\t\t", Convert("a\tb\tc\n\tx\t\ty\n\ng\t\n"));
        }

        [Fact]
        public void ExistingOutputIsReplaced()
        {
            Convert("old\tvalues\nold");
            Assert.Equal("new", Convert("new"));
        }

        [Fact]
        public void MissingInputOrWrongArgumentsLeaveOutputAlone()
        {
            Convert("old");
            File.WriteAllText(Input, "new");
            // Although Input now holds "new", neither run may rewrite the output.
            Run(Path.Combine(dir, "missing.txt"), Output);
            Run(Input, Output, "extra");
            Assert.Equal("old", Read());
        }

        [Fact]
        public void OutputThatCannotBeWrittenFails()
        {
            File.WriteAllText(Input, "a");
            Run(Input, Path.Combine(dir, "missing", "out.xlsx"));
            Assert.Equal(1, Environment.ExitCode);
            // ExitCode belongs to the whole process, so it is reset for later tests.
            Environment.ExitCode = 0;
        }
    }
}
