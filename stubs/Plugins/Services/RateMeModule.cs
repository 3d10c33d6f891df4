// Stand-in for the studio's rate-me dialogue (RateMePlugin.RateMeModule): there is no store page to rate here,
// so ShowDialogue shows nothing.
namespace RateMePlugin
{
    public class RateMeModule
    {
        private static RateMeModule instance;

        public static RateMeModule Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RateMeModule();
                }
                return instance;
            }
        }

        public void ShowDialogue()
        {
        }
    }
}
