/*
 * Keeps two memento stacks for undo and redo. AddUndo pushes a new memento and discards the redo
 * history. Undo and Redo each pop one stack and push the originator's current memento onto the
 * other, copying the action label across, so each call must come before the returned state is
 * applied. UndoAction and RedoAction give the label on top of each stack.
 */
using System;
using System.Collections.Generic;

namespace Lordevan.Common
{
    public class UndoManager
    {
        private Stack<IMemento> redoStack;
        private Stack<IMemento> undoStack;

    	private bool locked;
    	public bool Locked
        {
            get => locked;
            set => locked = value;
        }

    	public UndoManager() 
        {
            undoStack = new Stack<IMemento>(); 
            redoStack = new Stack<IMemento>();
        }

        public void AddUndo( IMemento undo )
        {
            //Clear RedoStack
            redoStack.Clear();
            undoStack.Push(undo);
        }

        public IMemento Undo()
        {
            // Pop throws on an empty stack, so check CanUndo first; Redo likewise needs CanRedo.
            IMemento undo = undoStack.Pop();
            //Save Current State
            redoStack.Push(undo.Originator.Memento);
            // The saved current state takes the undone action's label, so RedoAction then names
            // that same action.
            redoStack.Peek().Action = undo.Action;
            return undo;
        }
		
      	public IMemento Redo()
        {
            IMemento redo = redoStack.Pop();
            undoStack.Push(redo.Originator.Memento);
            undoStack.Peek().Action = redo.Action;
            return redo;
        }

        public bool CanUndo()
        {
            return undoStack.Count > 0;
        }

        public bool CanRedo()
        {
            return redoStack.Count > 0;
        }

        public string RedoAction()
        {
            if(redoStack.Count > 0)
            {
                IMemento m = redoStack.Peek();
                if(m != null)
                {
                    return m.Action;
                }
            }
            
			// Returned when the stack is empty and also when its top memento is null.
			return Properties.Resources.NotPossible;
        }
		
      	public string UndoAction()
        {
            if(undoStack.Count > 0)
            {
                IMemento m = undoStack.Peek();
                if(m != null)
                {
                    return m.Action;
                }
            }
            
			return Properties.Resources.NotPossible;
        }

        public void Flush()
        {
            redoStack.Clear();
            undoStack.Clear();
        }
    }
}
