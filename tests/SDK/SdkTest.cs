// Base of the SDK tests: a clean engine and clean plugin stand-ins for each test, and the frame
// that brings a call's native reply back through UnitySendMessage.
using System;
using UnityEngine;
using Xunit;

namespace Tests.SDK
{
    public abstract class SdkTest
    {
        protected SdkTest()
        {
            EngineHost.Reset();
        }

        /// <summary>Makes the call, runs the frame its reply arrives on, and gives what onSuccess got.</summary>
        protected static T Reply<T>(Action<Action<T>> call)
        {
            T got = default(T);
            bool called = false;
            call(value => { got = value; called = true; });
            EngineHost.Frame();
            Assert.True(called, "no success reply");
            return got;
        }

        /// <summary>Makes the call, runs the frame its reply arrives on, and gives what onFailure got.</summary>
        protected static (int, string) Refused(Action<Action<int, string>> call)
        {
            (int, string) got = (0, null);
            call((code, text) => got = (code, text));
            EngineHost.Frame();
            return got;
        }
    }
}
