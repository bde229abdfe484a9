/*
 * Builds a minimal .xlsx by hand. Gravar first turns the rows into sheetData XML, then writes five
 * package parts into a new zip: content types, root relationships, workbook, workbook
 * relationships and the sheet. Strings are stored inline, so no shared strings part is needed. A
 * null value writes no cell, which leaves that cell empty while the cells after it keep their
 * column letters.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;

namespace Enterprise.Tests.ImportarExcel
{
    /// <summary>Writes the smallest .xlsx that Excel and ExcelDataReader read: one sheet, texts inline, numbers as numbers.</summary>
    public static class Planilha
    {
        const string Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        const string Rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        const string Pkg = "http://schemas.openxmlformats.org/package/2006/";

        public static void Gravar(string arquivo, params object[][] linhas)
        {
            StringBuilder dados = new StringBuilder();
            for (int l = 0; l < linhas.Length; l++)
            {
                dados.Append("<row r=\"" + (l + 1) + "\">");
                for (int c = 0; c < linhas[l].Length; c++)
                {
                    object v = linhas[l][c];
                    // The reference is one column letter plus the 1-based row number, so c=2 on
                    // l=0 gives C1.
                    string r = (char)('A' + c) + (l + 1).ToString();
                    // Strings are XML-escaped. Other values are written with the invariant
                    // culture, so 4.5 stays 4.5 under a locale that uses a decimal comma.
                    if (v is string)
                        dados.Append("<c r=\"" + r + "\" t=\"inlineStr\"><is><t>" + SecurityElement.Escape((string)v) + "</t></is></c>");
                    else if (v != null)
                        dados.Append("<c r=\"" + r + "\"><v>" + Convert.ToString(v, CultureInfo.InvariantCulture) + "</v></c>");
                }
                dados.Append("</row>");
            }
            // ZipArchiveMode.Create needs a file that does not exist yet, so any earlier file is
            // removed first. File.Delete does nothing when the file is absent.
            File.Delete(arquivo);
            using (ZipArchive zip = ZipFile.Open(arquivo, ZipArchiveMode.Create))
            {
                Parte(zip, "[Content_Types].xml", "<Types xmlns=\"" + Pkg + "content-types\">"
                    + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                    + "<Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                    + "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>"
                    + "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                // Both relationship parts use rId1, since ids only need to be unique within one
                // .rels part.
                Parte(zip, "_rels/.rels", Relacao("rId1", "officeDocument", "xl/workbook.xml"));
                Parte(zip, "xl/workbook.xml", "<workbook xmlns=\"" + Main + "\" xmlns:r=\"" + Rel + "\">"
                    + "<sheets><sheet name=\"Plan1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                Parte(zip, "xl/_rels/workbook.xml.rels", Relacao("rId1", "worksheet", "worksheets/sheet1.xml"));
                Parte(zip, "xl/worksheets/sheet1.xml", "<worksheet xmlns=\"" + Main + "\"><sheetData>" + dados + "</sheetData></worksheet>");
            }
        }

        static string Relacao(string id, string tipo, string alvo)
        {
            return "<Relationships xmlns=\"" + Pkg + "relationships\"><Relationship Id=\"" + id + "\" Type=\"" + Rel + "/" + tipo
                + "\" Target=\"" + alvo + "\"/></Relationships>";
        }

        static void Parte(ZipArchive zip, string nome, string xml)
        {
            // The XML is written as UTF-8 without a byte order mark, matching the encoding named
            // in the XML declaration.
            using (StreamWriter w = new StreamWriter(zip.CreateEntry(nome).Open(), new UTF8Encoding(false)))
                w.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
        }
    }
}
