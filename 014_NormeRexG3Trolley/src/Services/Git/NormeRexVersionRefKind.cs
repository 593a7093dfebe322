/*
 * The two kinds of reference a version can point at: the master branch or a release tag.
 */
namespace NormeRex.G3.Trolley.Services.Git;

public enum NormeRexVersionRefKind
{
    MasterBranch,
    ReleaseTag
}
