// AutoPath imports ValleTia.GUISupport without using its classes; this declares the namespace
// until a class of it is built.
namespace ValleTia.GUISupport
{
}
