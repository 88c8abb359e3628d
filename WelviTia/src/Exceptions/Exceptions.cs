// The namespace that MainWindowViewModel imports; none of its types is used by the files of this program.
namespace WelviTia.Exceptions
{
}
