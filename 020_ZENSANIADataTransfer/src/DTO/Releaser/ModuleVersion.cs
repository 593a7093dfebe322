/*
 * Models a four-part version number (major, minor, build, revision) in which build and revision
 * may be -1 to mean absent, as System.Version does. Instances come from validating constructors,
 * from dotted strings through the string constructor or GetVersion, or from a packed integer whose
 * digits ToEspVersionInt produces and the int constructor splits back. Equality, hashing,
 * CompareTo and the comparison operators all work field by field. The text methods render the same
 * fields either trimmed to the parts present or padded for storage.
 */
using System;
using System.Runtime.Serialization;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Text.Json.Serialization;

namespace ZENSANIA.DataTransfer.DTO.Releaser
{
    [System.Serializable]
    [DataContract(Namespace = "ModuleVersion")]
    public class ModuleVersion : System.ICloneable, System.IComparable
    {
        /// <summary>
        /// The validating constructors keep major and minor non-negative, and set build and
        /// revision to -1 when they are not given.
        /// </summary>
        private int build;
        private int major;
        private int minor;
        private int revision;

        /// <summary>
        /// The public setters store any value without the range checks the constructors apply, so a
        /// deserialized or assigned part can be negative.
        /// </summary>
        [DataMember]
        public int Build
        {
            get { return build; }
            set { build = value; }
        }

        [DataMember]
        public int Major
        {
            get { return major; }
            set { major = value; }
        }

        [DataMember]
        public int Minor
        {
            get { return minor; }
            set { minor = value; }
        }

        [DataMember]
        public int Revision
        {
            get { return revision; }
            set { revision = value; }
        }

        [IgnoreDataMember]
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public Version Version
        {
            // A negative revision is mapped to 0, but build is passed straight to the
            // System.Version constructor, so this getter needs a non-negative build.
            get { return new Version(Major, Minor, Build, Revision < 0 ? 0 : Revision); }
        }

        /// <summary>
        /// Equal only when all four fields match, so 1.2 (build and revision -1) differs from
        /// 1.2.0.0. Any argument that is not a ModuleVersion, including null, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(!(obj is ModuleVersion))
            {
                return false;
            }

            ModuleVersion that = (ModuleVersion)obj;
            if(this.major == that.Major && this.minor == that.Minor && this.build == that.Build && this.revision == that.Revision)
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return 0 | (this.major & 0x0F) << 28 | (this.minor & 0xFF) << 20 | (this.build & 0xFF) << 12 | (this.revision & 0xFFF);
        }

        /// <summary>
        /// Prints only the parts that are set: 1.2 when build is -1, 1.2.3 when revision is -1,
        /// otherwise all four.
        /// </summary>
        public override string ToString()
        {
            if(this.build == -1)
            {
                return this.ToString(2);
            }

            if(this.revision == -1)
            {
                return this.ToString(3);
            }

            return this.ToString(4);
        }

        public object Clone()
        {
            // Copies the fields directly, bypassing the constructor checks, so -1 parts and any
            // negative values set through the properties are kept.
            return new ModuleVersion() { major = this.major, minor = this.minor, build = this.build, revision = this.revision };
        }

        /// <summary>
        /// Orders by major, then minor, then build, then revision, and returns only -1, 0 or 1.
        /// Null sorts below every version, and an argument that is not a ModuleVersion throws
        /// ArgumentException. Because absent parts are -1, 1.2 sorts before 1.2.0.
        /// </summary>
        public int CompareTo(object version)
        {
            if(version == null)
            {
                return 1;
            }

            ModuleVersion that = version as ModuleVersion;

            if(that == null)
            {
                throw new ArgumentException("Arg_MustBeVersion");
            }

            if(this.major != that.Major)
            {
                if(this.major > that.Major)
                {
                    return 1;
                }

                return -1;
            }

            if(this.minor != that.Minor)
            {
                if(this.minor > that.Minor)
                {
                    return 1;
                }

                return -1;
            }

            if(this.build != that.Build)
            {
                if(this.build > that.Build)
                {
                    return 1;
                }

                return -1;
            }

            if(this.revision == that.Revision)
            {
                return 0;
            }

            if(this.revision > that.Revision)
            {
                return 1;
            }

            return -1;
        }

        public ModuleVersion CreateNextVersion(NewVersionCreationMode creationMode)
        {
            // Copies through the four-argument constructor, which throws
            // ArgumentOutOfRangeException when build or revision is -1, so this needs a version
            // with all four parts set.
            ModuleVersion nextVersion = new ModuleVersion(this.Major, this.Minor, this.Build, this.Revision);
            switch(creationMode)
            {
                case NewVersionCreationMode.Revision:
                    nextVersion.Revision = nextVersion.Revision + 1;
                    break;
                case NewVersionCreationMode.Build:
                    nextVersion.Build = nextVersion.Build + 1;
                    break;
                case NewVersionCreationMode.Minor:
                    nextVersion.Minor = nextVersion.Minor + 1;
                    break;
                case NewVersionCreationMode.Major:
                    nextVersion.Major = nextVersion.Major + 1;
                    break;
            }

            return nextVersion;
        }

        public static bool operator ==(ModuleVersion v1, ModuleVersion v2)
        {
            // The reference check comes first, so two nulls or the same instance are equal. The
            // object casts keep these checks from re-entering this operator.
            if((object)v1 == (object)v2)
            {
                return true;
            }

            if(((object)v1 == null) || ((object)v2 == null))
            {
                return false;
            }

            return v1.Equals(v2);
        }

        public static bool operator >(ModuleVersion v1, ModuleVersion v2)
        {
            // Defined by swapping the operands into < and <=, so the right operand becomes the one
            // that must not be null: a > null throws ArgumentNullException.
            return v2 < v1;
        }

        public static bool operator >=(ModuleVersion v1, ModuleVersion v2)
        {
            return v2 <= v1;
        }

        public static bool operator !=(ModuleVersion v1, ModuleVersion v2)
        {
            return !(v1 == v2);
        }

        public static bool operator <(ModuleVersion v1, ModuleVersion v2)
        {
            // The null check goes through the overloaded ==. A null right operand reaches
            // CompareTo, which returns 1, so v < null is false.
            if(v1 == null)
            {
                throw new ArgumentNullException("v1");
            }

            return v1.CompareTo(v2) < 0;
        }

        public static bool operator <=(ModuleVersion v1, ModuleVersion v2)
        {
            if(v1 == null)
            {
                throw new ArgumentNullException("v1");
            }

            return v1.CompareTo(v2) <= 0;
        }

        /// <summary>
        /// Returns a fixed length version string that may be used as a clean string in the DB.
        /// </summary>
        /// <returns></returns>
        public string ToCleanDBVersionString()
        {
            // ToVisibleString always has four parts and shows absent ones as -1, which the pattern
            // below cannot match, so versions without a build or revision return null.
            string versionString = this.ToVisibleString();
            if(string.IsNullOrWhiteSpace(versionString)) { return null; }

            Version result;
            // Major, minor and build above 9999 make the match fail. Because the pattern has no
            // end anchor, a longer revision is cut to its first four digits, e.g. 1.2.3.12345 is
            // read as 1.2.3.1234.
            var match = System.Text.RegularExpressions.Regex.Match(versionString, @"^\d{1,4}(\.\d{1,4}){3}");

            if(!Version.TryParse(match.Groups[0].Value, out result)) { return null; }

            return string.Format("{0:000}.{1:000}.{2:000}.{3:000}", result.Major, result.Minor, result.Build, result.Revision);
        }

        public int ToEspVersionInt()
        {
            int major = Major == -1 ? 1 : Major;
            int minor = Minor == -1 ? 0 : Minor;
            int build = Build == -1 ? 0 : Build;
            int revision = Revision == -1 ? 0 : Revision;
            return int.Parse(string.Format("{0:00}{1:00}{2:00}{3:000}", major, minor, build, revision));
        }

        /// <summary>
        /// Returns the first fieldCount parts. Counts 0, 1 and 2 always succeed, 3 needs a build,
        /// and 4 also needs a revision. Any other count throws ArgumentException, as does asking
        /// for a part that is -1.
        /// </summary>
        public string ToString(int fieldCount)
        {
            switch(fieldCount)
            {
                case 0:
                    return string.Empty;
                case 1:
                    return major.ToString();
                case 2:
                    return major.ToString() + "." + minor.ToString();
                default:
                    if(this.build == -1)
                    {
                        throw new ArgumentException("ArgumentOutOfRange_Bounds_Lower_Upper 0,2", "fieldCount");
                    }

                    if(fieldCount == 3)
                    {
                        return this.major.ToString() + "." + this.minor + "." + this.build;
                    }

                    if(this.revision == -1)
                    {
                        throw new ArgumentException("ArgumentOutOfRange_Bounds_Lower_Upper 0,3", "fieldCount");
                    }

                    if(fieldCount == 4)
                    {
                        return this.major.ToString() + "." + this.minor + "." + this.build + "." + this.revision;
                    }

                    throw new ArgumentException("ArgumentOutOfRange_Bounds_Lower_Upper 0,4", "fieldCount");
            }
        }

        public string ToVersionDisplayString()
        {
            // Parses the same way as ToCleanDBVersionString but returns the parsed Version's own
            // unpadded text, e.g. 1.2.3.45. Versions with absent parts give null.
            string versionString = this.ToVisibleString();
            if(string.IsNullOrWhiteSpace(versionString)) { return null; }

            Version result;
            var match = System.Text.RegularExpressions.Regex.Match(versionString, @"^\d{1,4}(\.\d{1,4}){3}");

            if(!Version.TryParse(match.Groups[0].Value, out result)) { return null; }

            return result.ToString();
        }

        public string ToVisibleString()
        {
            // Always prints four parts with no trimming, so absent parts appear as -1, e.g.
            // 1.2.-1.-1.
            return string.Format("{0}.{1}.{2}.{3}", Major, Minor, Build, Revision);
        }

        /// <summary>
        /// Yields 0.0 with build and revision absent, which ToString prints as 0.0.
        /// </summary>
        public ModuleVersion()
        {
            this.build = -1;
            this.revision = -1;
            this.major = 0;
            this.minor = 0;
        }

        public ModuleVersion(Version version)
        {
            // System.Version also uses -1 for an unset build or revision, so absence carries over
            // unchanged.
            this.build = version.Build;
            this.revision = version.Revision;
            this.major = version.Major;
            this.minor = version.Minor;
        }

        public ModuleVersion(string version)
        {
            // A null string leaves 0.0 with build and revision absent. Otherwise the text must
            // hold two to four dot-separated integers, parsed with the invariant culture: 1.2
            // keeps build and revision at -1, 1.2.3.4.5 throws ArgumentException, and non-numeric
            // parts throw FormatException from int.Parse.
            this.build = -1;
            this.revision = -1;
            if(version == null)
            {
                return;
            }
            char[] chArray = new char[1] { '.' };
            string[] strArray = version.Split(chArray);
            int length = strArray.Length;
            if(length < 2 || length > 4)
            {
                throw new ArgumentException("Arg_VersionString");
            }

            this.major = int.Parse(strArray[0], CultureInfo.InvariantCulture);
            if(this.major < 0)
            {
                throw new ArgumentOutOfRangeException("version", "ArgumentOutOfRange_Version");
            }

            this.minor = int.Parse(strArray[1], CultureInfo.InvariantCulture);
            if(this.minor < 0)
            {
                throw new ArgumentOutOfRangeException("version", "ArgumentOutOfRange_Version");
            }

            int partsAfterMinor = length - 2;
            if(partsAfterMinor <= 0)
            {
                return;
            }

            this.build = int.Parse(strArray[2], CultureInfo.InvariantCulture);
            if(this.build < 0)
            {
                throw new ArgumentOutOfRangeException("build", "ArgumentOutOfRange_Version");
            }
            int partsAfterBuild = partsAfterMinor - 1;
            if(partsAfterBuild <= 0)
            {
                return;
            }

            this.revision = int.Parse(strArray[3], CultureInfo.InvariantCulture);
            if(this.revision >= 0)
            {
                return;
            }

            throw new ArgumentOutOfRangeException("revision", "ArgumentOutOfRange_Version");
        }

        public ModuleVersion(int major, int minor)
        {
            // Build and revision stay -1, so this gives a two-part version. A negative argument
            // throws before major or minor is set.
            this.build = -1;
            this.revision = -1;
            if(major < 0)
            {
                throw new ArgumentOutOfRangeException("major", "ArgumentOutOfRange_Version");
            }

            if(minor < 0)
            {
                throw new ArgumentOutOfRangeException("minor", "ArgumentOutOfRange_Version");
            }

            this.major = major;
            this.minor = minor;
            this.major = major;
        }

        public ModuleVersion(int major, int minor, int build)
        {
            // Revision stays -1, so ToString prints three parts.
            this.build = -1;
            this.revision = -1;
            if(major < 0)
            {
                throw new ArgumentOutOfRangeException("major", "ArgumentOutOfRange_Version");
            }

            if(minor < 0)
            {
                throw new ArgumentOutOfRangeException("minor", "ArgumentOutOfRange_Version");
            }

            if(build < 0)
            {
                throw new ArgumentOutOfRangeException("build", "ArgumentOutOfRange_Version");
            }

            this.major = major;
            this.minor = minor;
            this.build = build;
        }
        public ModuleVersion(int major, int minor, int build, int revision)
        {
            // All four parts must be non-negative; CreateNextVersion copies through this
            // constructor.
            this.build = -1;
            this.revision = -1;
            if(major < 0)
            {
                throw new ArgumentOutOfRangeException("major", "ArgumentOutOfRange_Version");
            }

            if(minor < 0)
            {
                throw new ArgumentOutOfRangeException("minor", "ArgumentOutOfRange_Version");
            }

            if(build < 0)
            {
                throw new ArgumentOutOfRangeException("build", "ArgumentOutOfRange_Version");
            }

            if(revision < 0)
            {
                throw new ArgumentOutOfRangeException("revision", "ArgumentOutOfRange_Version");
            }

            this.major = major;
            this.minor = minor;
            this.build = build;
            this.revision = revision;
        }

        /// <summary>
        /// Splits the decimal digits from the right: the last three are revision, the next two
        /// build, the next two minor, and whatever remains is major, so 10203045 gives 1.2.3.45.
        /// Splitting from the right is needed because a leading zero of major is lost in the
        /// integer.
        /// </summary>
        public ModuleVersion(int versionInt)
        {
            try
            {
                var numberString = versionInt.ToString();
                // With fewer than seven digits a Substring call throws, and the empty catch keeps
                // the parts already assigned and leaves the rest at 0; e.g. 12345 gives revision
                // 345 and build 12.
                var numString = numberString.Substring(numberString.Length - 3, 3);
                int revision;
                this.Revision = (int.TryParse(numString, out revision)) ? revision : 0;

                numberString = numberString.Substring(0, numberString.Length - 3);
                numString = numberString.Substring(numberString.Length - 2, 2);
                int build;
                this.Build = (int.TryParse(numString, out build)) ? build : 0;

                numberString = numberString.Substring(0, numberString.Length - 2);
                numString = numberString.Substring(numberString.Length - 2, 2);
                int minor;
                this.Minor = (int.TryParse(numString, out minor)) ? minor : 0;

                numberString = numberString.Substring(0, numberString.Length - 2);
                int major;
                this.Major = (int.TryParse(numberString, out major)) ? major : 0;
            }
            catch
            {
            }
        }

        public static ModuleVersion GetVersion(string versionString)
        {
            if(string.IsNullOrWhiteSpace(versionString)) { return null; }

            Version ver;
            var match = System.Text.RegularExpressions.Regex.Match(versionString, @"^\d{1,4}(\.\d{1,4}){3}");

            if(!Version.TryParse(match.Groups[0].Value, out ver)) { return null; }

            return new ModuleVersion(ver);
        }

        /// <summary>
        /// A null input gives null. Otherwise the integer is decoded in the layout that
        /// ToEspVersionInt encodes.
        /// </summary>
        public static ModuleVersion GetVersion(int? fixedWithVersionInt)
        {
            if(!fixedWithVersionInt.HasValue) { return null; }

            return new ModuleVersion(fixedWithVersionInt.Value);
        }
    }
}
