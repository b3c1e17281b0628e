/*
 * Declares a worker base feature subclass that adds nothing to WorkerBaseFeature.
 */
using ni.game.logic.features;

namespace rescueteam.logic.features
{
    public class GooddogWorkerBaseFeature : WorkerBaseFeature
    {
    }
}
