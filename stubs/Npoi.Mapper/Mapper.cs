// Stand-in for the Npoi.Mapper package (not served): binds column headers to object properties and
// writes the objects as rows of a sheet, handing the work to NPOI. Only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Npoi.Mapper
{
    public class Mapper
    {
        private readonly List<KeyValuePair<string, PropertyInfo>> columns = new List<KeyValuePair<string, PropertyInfo>>();

        /// <summary>
        /// Adds a column headed columnName holding the selected property; columns keep the order of the calls.
        /// </summary>
        public Mapper Map<T>(string columnName, Expression<Func<T, object>> propertySelector)
        {
            var body = propertySelector.Body is UnaryExpression convert ? convert.Operand : propertySelector.Body;
            columns.Add(new KeyValuePair<string, PropertyInfo>(columnName, (PropertyInfo)((MemberExpression)body).Member));
            return this;
        }

        /// <summary>
        /// Writes a header row and one row per object to sheet sheetIndex of a new workbook (.xlsx, or
        /// .xls when xlsx is false); an existing file is only replaced when overwrite is set.
        /// </summary>
        public void Save<T>(string path, IEnumerable<T> objects, int sheetIndex, bool overwrite, bool xlsx)
        {
            IWorkbook workbook = xlsx ? new XSSFWorkbook() : new HSSFWorkbook();
            ISheet sheet = null;
            while (workbook.NumberOfSheets <= sheetIndex)
            {
                sheet = workbook.CreateSheet();
            }
            var header = sheet.CreateRow(0);
            for (int i = 0; i < columns.Count; i++)
            {
                header.CreateCell(i).SetCellValue(columns[i].Key);
            }
            foreach (var item in objects)
            {
                var row = sheet.CreateRow(sheet.LastRowNum + 1);
                for (int i = 0; i < columns.Count; i++)
                {
                    var value = columns[i].Value.GetValue(item);
                    if (value is int || value is long || value is double)
                    {
                        row.CreateCell(i).SetCellValue(Convert.ToDouble(value));
                    }
                    else if (value is not null)
                    {
                        row.CreateCell(i).SetCellValue(value.ToString());
                    }
                }
            }
            using (var file = new FileStream(path, overwrite ? FileMode.Create : FileMode.CreateNew))
            {
                workbook.Write(file);
            }
        }
    }

    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs action on each item.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
