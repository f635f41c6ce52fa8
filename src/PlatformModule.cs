/*
 * Supplies concrete dispatcher, logging and timer implementations by calling Replace on the batch
 * for each of those three interfaces.
 */
using System;
using SolmeTix.Platform.Presentation;

namespace SolmeTix
{
    public class PlatformModule : Module
    {
        public override void RegisterServices(ICompositionBatch batch)
        {
            batch.Replace<IMainThreadDispatcher>(() => new MainThreadDispatcher());
            batch.Replace<ILogService>(() => new ConsoleLogService());
            batch.Replace<ITimerFactory>(() => new TimerFactory());
        }
    }
}
