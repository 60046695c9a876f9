/*
 * Declares memento and observer contracts: an originator exposes a memento carrying state and an
 * action label, and subjects attach, detach and notify observers.
 */
using System;

namespace Lordevan.Common
{
    public interface IMemento
    {
        object State{get;set;}
        string Action{get;set;}
        IOriginator Originator{get;set;}
    }

    public interface IObserver
    {
        void DoUpdate( ISubject subject );
    }

    public interface IOriginator
    {
        IMemento Memento{get;set;}
    }

    public interface ISubject
    {
        void Attach( IObserver observer );
        void Detach( IObserver observer );
        void Notify();
    }
}
