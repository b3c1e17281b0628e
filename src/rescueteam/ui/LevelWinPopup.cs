using ni.ui;
namespace rescueteam.ui
{
    public class LevelWinPopup : UIWindowBase
    {
        public void initialize()
        {
        }
    }
}
