/*
 * Tracks progress through nested operations with a stack. StartOperation pushes an entry holding
 * the percentage to reach when that operation ends, shows its description indented by nesting
 * depth, and raises StatusChanged. EndOperation pops the top entry, sets the percentage to that
 * entry's end value, and raises the event. Start and end calls are meant to pair up, innermost
 * first.
 */
using System;
using System.Collections.Generic;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common
{
	public class Status: IStatus
    {

        private String _currentOperation = "";
        private Stack<StatusInfo> _status = new Stack<StatusInfo>();
        private double _percentComplete = 0;

        #region "IStatus Members"
        /// <summary>
        /// Calls the StatusChanged event on registered clients
        /// </summary>
        public event EventHandler StatusChanged;




        public StatusInfo CurrentStatus
        {
            get
            {
                // With no operation open, a new empty StatusInfo is returned instead of Peek
                // throwing on an empty stack.
                if (_status.Count > 0)
                {
                    return _status.Peek();
                }
                else { return new StatusInfo(); }
            }
        }


        public double PercentComplete
        {
            get
            {
                return _percentComplete;
            }
        }

        public String StatusDescription
        {
            get
            {
                return _currentOperation;
            }
        }

      
        public void EndOperation()
        {
            // The description is cleared, not restored to the enclosing operation's text.
            _currentOperation = "";
            if (_status.Count > 0)
            {
                StatusInfo statusPrior = _status.Pop();
                _percentComplete = statusPrior.EndPercent;
            }
            else
            {
                // Ending when nothing is open counts as finishing everything.
                _percentComplete = 100;
            }

            // Caps only the top; end percentages below zero pass through.
            if (_percentComplete > 100)
            {
                _percentComplete = 100;
            }
            if (StatusChanged != null)
            {
                StatusChanged(this, null);
            }
        }
      
        public void StartOperation(String description, int endPercent)
        {
            StartOperation(description, (double)endPercent);
        }
        public void StartOperation(String description, double endPercent)
        {
            string pad = "";
            // Indents three spaces per open operation; with two already open, the pad is six
            // spaces.
            pad = pad.PadLeft(3 * _status.Count);

            _currentOperation = pad + description;
            StatusInfo newInfo = new StatusInfo();
            // The stored description has no padding; only the displayed text is indented.
            newInfo.Description = description;
            newInfo.EndPercent = endPercent;
            _status.Push(newInfo);
            if (StatusChanged != null)
            {
                StatusChanged(this, null);
            }
        }

        #endregion
    }
}
