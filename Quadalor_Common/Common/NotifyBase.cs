/*
 * Raises PropertyChanged by member name and implements IDataErrorInfo by running the
 * DataAnnotations attributes of a property, found by reflection. The indexer and Error report only
 * properties registered through AddValidationColumn, so a field shows no error until it has been
 * added. GetIsValid validates any property, registered or not.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Quadalor_Common.Common
{
    /// <summary>
    /// 属性变更通知基类，并按 DataAnnotations 特性校验已加入校验的属性
    /// </summary>
    public class NotifyBase : INotifyPropertyChanged, IDataErrorInfo
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly HashSet<string> validationColumns = new HashSet<string>();

        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 属性被编辑后才开始校验
        /// </summary>
        public void AddValidationColumn(string column)
        {
            validationColumns.Add(column);
        }

        public bool GetIsValid(string column)
        {
            return string.IsNullOrEmpty(Validate(column, true));
        }

        /// <summary>
        /// Joins the non-empty messages of all registered properties with newlines, giving an empty
        /// string when all are valid.
        /// </summary>
        public string Error => string.Join("\n", validationColumns.Select(c => this[c]).Where(e => !string.IsNullOrEmpty(e)));

        public string this[string column] => validationColumns.Contains(column) ? Validate(column, false) : "";

        private string Validate(string column, bool always)
        {
            var property = GetType().GetProperty(column);
            if (property == null)
            {
                return "";
            }
            var results = new List<ValidationResult>();
            var context = new ValidationContext(this) { MemberName = column };
            // A name with no public property counts as valid; when validation fails, only the
            // first failed attribute's message is returned.
            return Validator.TryValidateProperty(property.GetValue(this), context, results) ? "" : results[0].ErrorMessage;
        }
    }
}
