/*
 * Event manager that runs each queued action immediately on the calling thread, so its effects are
 * visible as soon as QueueEvent returns.
 */
using RentaBex.Common.Plugin.Manager.Event;
using System;

namespace RentaBex.Common.Plugin.Tests.Mocks
{
  public class InstantEventManager : IEventManager
  {

    public void QueueEvent(Action action)
    {

      // Exceptions thrown by the action reach the caller.
      action();
    }

    public void QueueEvent<T>(Action<T> action, T parameter)
    {

      action(parameter);
    }

    public void QueueEvent<T1, T2>(Action<T1, T2> action, T1 parameter1, T2 parameter2)
    {

      action(parameter1, parameter2);
    }
  }
}
