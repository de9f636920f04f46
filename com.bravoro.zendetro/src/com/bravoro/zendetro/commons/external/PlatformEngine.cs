/*
 * Wraps one Strategy object created with the engine and forwards property reads, writes and method
 * calls to it, prefixing each name with "platform." when it lacks that prefix. SetParent hands the
 * same Strategy to the application's MultiDataCache for a given instrument and period, and the
 * overload without a period reuses the Strategy's current Period.
 */
using System;

using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.commons.external;
using PTLRuntime.Shared;

namespace com.bravoro.zendetro.commons.external
{

    public class PlatformEngine:IPlatformEngine
    {
        private BaseApplication app;
        private Strategy engine;
        public PlatformEngine(BaseApplication app)
        {
            this.app = app;
            engine = new Strategy();
        }

        public void SetParent(string instrumentName, int period)
        {
            this.app.MultiDataCache.ReplaceIndicator(engine, instrumentName, period, false, false);
        }
        public void SetParent(string instrumentName)
        {
            SetParent(instrumentName,engine.Period);
        }

        public Object GetProperty(string name)
        {
            return engine.GetProperty(engine, prepareName(name));
        }

        public void SetProperty(string name, Object value)
        {
            engine.SetProperty(engine, prepareName(name), value);
        }

        public Object Invoke(string fullName, Object[] args)
        {
            return engine.Invoke(engine, prepareName(fullName), args);
        }
        public Object InvokeByShortName(string shortName, Object[] args)
        {
            for (int i = 0; i < args.Length;i++ )
            {
                // Appends the PTL type name of each argument's runtime type, so "Foo" with two
                // arguments becomes "Foo.<type>.<type>" before the prefix is added; a null
                // argument throws on GetType.
                shortName += "."+SharedHelper.GetPTLTypeFromType(args[i].GetType());
            }
            return engine.Invoke(engine, prepareName(shortName), args);
        }
        private string prepareName(string a)
        {
            if (!a.StartsWith("platform."))
                a = "platform." + a;
            return a;
        }
    }
}
