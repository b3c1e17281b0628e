using ni.ui;
namespace rescueteam.ui
{
    public class LevelMainUIWindow : UIWindowBase
    {
        public void initialize()
        {
        }

        public void toggleShowUI()
        {
        }

        public void showUI(bool isShow)
        {
        }
    }
}
