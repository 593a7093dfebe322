/*
 * Supplies WPF binding converters for display: an icon picker for file tree entries, two
 * formatters that scale a number by powers of 1024 and add a suffix, an enum-to-description
 * converter, and a converter between string lists and object lists. None of them keeps per-call
 * state, and the icon images are static and shared by all instances.
 */
using ZENSANIA.DatabaseManager.Contracts.Model;

using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ZENSANIA.DatabaseManager.Helper
{
    /// <summary>
    /// Expects the bound ManagedFile as the first value and, optionally, the node's expanded flag
    /// as the second.
    /// </summary>
    public class ManagedFileImageConverter : IMultiValueConverter
    {
        private static readonly ImageSource CompressedFileImage = new BitmapImage(new Uri("/Images/FilesTree/compress_16x16.png", UriKind.Relative));
        private static readonly ImageSource DatabaseImage = new BitmapImage(new Uri("/Images/FilesTree/data_16x16.png", UriKind.Relative));
        private static readonly ImageSource DiscImage = new BitmapImage(new Uri("/Images/FilesTree/folder_16x16_data.png", UriKind.Relative));
        private static readonly ImageSource DiscNetworkImage = new BitmapImage(new Uri("/Images/FilesTree/folder_network_16x16_data.png", UriKind.Relative));
        private static readonly ImageSource ErrorImage = new BitmapImage(new Uri("/Images/FilesTree/error_16x16.png", UriKind.Relative));
        private static readonly ImageSource FolderImage = new BitmapImage(new Uri("/Images/FilesTree/folder_16x16.png", UriKind.Relative));
        private static readonly ImageSource FolderOpenImage = new BitmapImage(new Uri("/Images/FilesTree/folder_open_16x16.png", UriKind.Relative));

        /// <summary>
        /// Chooses the icon from the file type. Databases depend on the archive flag, directories
        /// on the expanded state, and roots on whether they are network locations. Any other type,
        /// a missing first value, or a first value that is not a ManagedFile returns null, so no
        /// image is shown.
        /// </summary>
        public object? Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values is not { Length: > 0 } || values[0] is not ManagedFile managedFile)
            {
                return null;
            }

            // A missing or non-bool second value counts as collapsed, so a directory then shows
            // the closed folder.
            var isExpanded = values.Length > 1 && values[1] is bool b && b;

            return managedFile.Type switch
            {
                ManagedFileType.Database => managedFile.IsArchiveFile ? CompressedFileImage : DatabaseImage,
                ManagedFileType.Directory => isExpanded ? FolderOpenImage : FolderImage,
                ManagedFileType.Root => managedFile.IsNetworkLocation() ? DiscNetworkImage : DiscImage,
                ManagedFileType.Error => ErrorImage,
                _ => null,
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class FileSizeConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            try
            {
                if (value is long l)
                {
                    value = System.Convert.ToDouble(l);
                }

                if (value is int i)
                {
                    value = System.Convert.ToDouble(i);
                }

                // After the int and long cases, a boxed value of any type other than double, such
                // as a float or decimal, makes this unboxing cast throw, and the catch returns
                // null. Zero also returns null, so an empty size shows as blank.
                if (value == null || (double)value == 0)
                {
                    return null;
                }

                var fileSize = System.Convert.ToDouble(value);

                var sizeSuffixes = new[] { "B", "KB", "MB", "GB", "TB" };
                var index = 0;
                // Divides by 1024 until the value is below 1024 or the largest suffix is reached.
                // For example, 1536 becomes 1.5 at index 1 and shows as 1.5KB, 5 stays 5B, and
                // 1024 TB or more stays in TB.
                while (fileSize >= 1024 && index < sizeSuffixes.Length - 1)
                {
                    index++;
                    fileSize /= 1024;
                }

                // The 0.# format keeps at most one decimal and drops a trailing zero.
                // Interpolation formats with the current culture, not the culture argument.
                return $"{fileSize:0.#}{sizeSuffixes[index]}";
            }
            catch
            {
                return null;
            }
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class LargeNumberConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            try
            {

                if (value is long l)
                {
                    value = System.Convert.ToDouble(l);
                }

                if (value is int i)
                {
                    value = System.Convert.ToDouble(i);
                }

                if (value == null || (double)value == 0)
                {
                    return null;
                }

                var valueDouble = System.Convert.ToDouble(value);

                // Uses the same scaling as FileSizeConverter, still base 1024 but with bare
                // suffixes, so 2048 shows as 2K and 1500 as 1.5K.
                var sizeSuffixes = new[] { "", "K", "M", "G", "T" };
                var index = 0;
                while (valueDouble >= 1024 && index < sizeSuffixes.Length - 1)
                {
                    index++;
                    valueDouble /= 1024;
                }

                return $"{valueDouble:0.#}{sizeSuffixes[index]}";
            }
            catch
            {
                return null;
            }
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class EnumDisplayDescriptionConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Null maps to UnsetValue, so the binding acts as if no value was produced; a non-enum
            // value makes the cast throw.
            if (value == null) return System.Windows.DependencyProperty.UnsetValue;
            return GetDescription((Enum)value);
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return Enum.ToObject(targetType, value);
        }

        /// <summary>
        /// Looks up the member named by ToString and returns its Description attribute if it has
        /// one, otherwise the name. A combined flags value such as "A, B" matches no member, so it
        /// falls back to that text.
        /// </summary>
        private static string GetDescription(Enum en)
        {
            var members = en.GetType().GetMember(en.ToString());
            if (members.Length > 0)
            {
                var attributes = members[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                if (attributes.Length > 0)
                {
                    return ((System.ComponentModel.DescriptionAttribute)attributes[0]).Description;
                }
            }
            return en.ToString();
        }
    }

    public class EditvalueStringlistConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws for any non-null value that is not a List<string>. The result is a
            // new List<object> holding the same strings, and ConvertBack turns each element back
            // into a string with ToString.
            var values = (List<string>)value;
            return values == null
                ? null
                : (object)values.Select(x => (object)x).ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var values = (List<object>)value;
            return values == null
                ? null
                : (object)values.Select(x => x.ToString()).ToList();
        }
    }
}
