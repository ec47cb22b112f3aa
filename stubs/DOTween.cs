// Stand-in for a third-party tweening plug-in: only its namespace is named by the scripts, nothing of it is called.
namespace DG.Tweening
{
}
