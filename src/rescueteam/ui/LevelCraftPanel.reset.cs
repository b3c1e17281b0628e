namespace rescueteam.ui
{
    public partial class LevelCraftPanel
    {
        /// <summary>
        /// Drops the updaters, which removes their variable listeners, and destroys the components
        /// the panel holds.
        /// </summary>
        private void reset()
        {
            foreach (SpecialResourceAmountUpdater updater in myUpdaters)
            {
                updater.destroy();
            }
            myUpdaters.Clear();

            foreach (ni.utils.str.Str varName in mySpecialResourceList.ToArray())
            {
                var component = mySpecialResourceComponentsMap.get(varName);
                mySpecialResourceComponentsMap.remove(varName);
                component.destroy();
            }
            mySpecialResourceList.Clear();
            currentlyDisplayed = 0;
        }
    }
}
