// Stand-in for ExcelDataReader.DataSet's AsDataSet (see ExcelDataReader.DataSet.csproj): one DataTable a sheet,
// named after it, columns Column0..ColumnN-1 of type object, one row a sheet row (blank rows at the end dropped).
using System;
using System.Data;

namespace ExcelDataReader
{
    public static class ExcelDataReaderExtensions
    {
        /// <summary>
        /// The library's AsDataSet also takes an optional ExcelDataSetConfiguration (header row,
        /// filters, column types); this stub has no such argument and always uses the defaults.
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader self)
        {
            self.Reset();
            DataSet resultado = new DataSet();
            do
            {
                DataTable tabela = new DataTable(self.Name);
                int linhasVazias = 0;
                while (self.Read())
                {
                    while (tabela.Columns.Count < self.FieldCount)
                        tabela.Columns.Add("Column" + tabela.Columns.Count, typeof(object));
                    object[] valores = new object[tabela.Columns.Count];
                    bool vazia = true;
                    for (int i = 0; i < self.FieldCount; i++)
                    {
                        valores[i] = self.GetValue(i) ?? DBNull.Value;
                        if (valores[i] != DBNull.Value && valores[i].ToString().Trim() != "")
                            vazia = false;
                    }
                    if (vazia)
                    {
                        linhasVazias++;
                        continue;
                    }
                    for (; linhasVazias > 0; linhasVazias--)
                        tabela.Rows.Add(tabela.NewRow());
                    tabela.Rows.Add(valores);
                }
                resultado.Tables.Add(tabela);
            } while (self.NextResult());
            resultado.AcceptChanges();
            self.Reset();
            return resultado;
        }
    }
}
