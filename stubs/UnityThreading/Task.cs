// Stand-in for the UnityThreading library's Task: only the type that TaskEndedEventHandler (src/UnityThreading) names.
namespace UnityThreading
{
    public class Task
    {
    }
}
