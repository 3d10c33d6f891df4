// Stand-in for the Firebase Unity SDK (namespaces Firebase, Firebase.Analytics): the scripts import both and call
// nothing, so each namespace only holds an empty type.
namespace Firebase
{
    public static class FirebaseApp
    {
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
    }
}
