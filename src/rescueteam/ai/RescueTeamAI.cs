namespace rescueteam.ai
{
    public static class RescueTeamAI
    {
        public static void initAI()
        {
            // The game registers no AI of its own.
        }
    }
}
