/*
 * Checks that ChangelogHelper.VersionComparer orders version strings numerically on their version
 * part, that text after it such as " (beta)" does not stop the comparison, that null counts as
 * 0.0.0, and that ParseVersion rejects non-numeric parts with a FormatException.
 */
using ZENSANIA.DevExpressGenericDialogs.Helper;

namespace Backend.Tests.Part005
{
    /// <summary>
    ///     The version order of the changelog summary and details dialogs.
    /// </summary>
    public class ChangelogHelperTests
    {
        [Fact]
        public void VersionComparer_OrdersNumericallyOnTheVersionPart()
        {
            // Ordinal string order would put "10.0.0 (beta)" below "9.1.0"; numeric order puts it
            // first, and "9.0.12" below "9.1.0" because minor 0 is less than 1.
            var versions = new[] { "9.1.0", "10.0.0 (beta)", "2.0", "9.0.12" };

            Assert.Equal(new[] { "10.0.0 (beta)", "9.1.0", "9.0.12", "2.0" },
                versions.OrderByDescending(x => x, ChangelogHelper.VersionComparer));
            Assert.Equal("10.0.0 (beta)", versions.Max(ChangelogHelper.VersionComparer));
        }

        [Fact]
        public void VersionComparer_NullIsLowestAndGarbageThrows()
        {
            Assert.True(ChangelogHelper.VersionComparer.Compare(null, "0.0.1") < 0);
            // Null compares equal to "0.0.0" and below "0.0.1", so a missing version sorts as
            // version zero.
            Assert.Equal(0, ChangelogHelper.VersionComparer.Compare(null, "0.0.0"));
            Assert.Throws<FormatException>(() => ChangelogHelper.ParseVersion("next.1"));
        }
    }
}
