/*
 * Drives a host progress meter during long loops and lets the user cancel with Escape.
 * LongOperationManager registers itself as a Windows Forms message filter and forwards key
 * messages, SetTotalOperations and Tick to one LongOperationState, which owns the meter. Callers
 * construct it, call SetTotalOperations, call Tick per item until it returns false, then Dispose,
 * which stops the meter and removes the filter. Each state is also kept in a static list for
 * CleanAllInstances.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using Gssoft.Gscad.Runtime;


namespace PL.Symeza
{
        [Obfuscation(Feature = "renaming", ApplyToMembers = true)]

    public class LongOperationManager : IDisposable,IMessageFilter
    {
        private LongOperationState _State;

        /// <summary>
        /// Tick clears this flag again when the user answers No.
        /// </summary>
        public bool cancelled { get => _State.CancelRequested; }

        public LongOperationManager(string message, string title = "Long Operation Manager")
        {
            _State = new LongOperationState(message, title);
            // Until Dispose removes the filter, key messages on this thread's loop go through
            // PreFilterMessage. The DoEvents calls in Tick pump them while the work runs.
            Application.AddMessageFilter(this);
        }
        public static void CleanAllInstances()
        {
            LongOperationState.CleanAll();
        }

        public void Dispose()
        {
            _State.Dispose();
            Application.RemoveMessageFilter(this);
        }

        /// <summary>
        /// Returning true swallows the message. HandleEscapeKey returns true for every key-down
        /// message, not only Escape.
        /// </summary>
        public bool PreFilterMessage(ref Message message)
        {
            return _State.HandleEscapeKey(ref message);
        }

        public void SetTotalOperations(long totalOps)
        {
            _State.ConfigureStep(totalOps);
        }

        public bool Tick()
        {
            return _State.Tick();
        }
    }
}

sealed internal class LongOperationState : IDisposable
{
    private ProgressMeter meter;
    /// <summary>
    /// Holds meter steps per tick under 600 operations, or ticks per meter step at 600 or more. It
    /// stays 0 until ConfigureStep runs.
    /// </summary>
    private long stepRatio = 0;
    private long tickCounter = 0;
    private bool manyOperations = false;
    public bool CancelRequested = false;
    /// <summary>
    /// Every constructed state is appended and stays listed until CleanAll. Dispose alone does not
    /// remove it.
    /// </summary>
    private static List<LongOperationState> _Instances = new List<LongOperationState>();
    private int instanceId = 0;
    private static int lastInstanceId = 0;
    private string _Title = string.Empty;
    public LongOperationState(string message, string title = "Long Operation Manager")
    {
        _Title = title;
        meter = new ProgressMeter();
        meter.Start(message);
        // ConfigureStep divides against this limit of 600.
        meter.SetLimit(600);
        tickCounter = 0;
        instanceId = ++lastInstanceId;
        _Instances.Add(this);
    }

    public void Dispose()
    {
        // The IsDisposed guard allows a second Dispose, for example from the owner and then from
        // CleanAll.
        if (!meter.IsDisposed)
        {
            meter.Stop();
            meter.Dispose();
        }
    }

    /// <summary>
    /// Call this before Tick. Integer division drops remainders. For 1200 ops, the meter advances
    /// once every 2 ticks. For 100 ops, it advances 6 steps per tick. For 250 ops, it advances 2
    /// steps per tick and ends at 500 of 600. For no ops, ticks do not advance it.
    /// </summary>
    public void ConfigureStep(long totalOps)
    {
        manyOperations = totalOps >= 600;
        if (manyOperations)
            stepRatio = totalOps / 600;
        else
            stepRatio = totalOps > 0 ? 600 / totalOps : 0;
    }
    public bool Tick()
    {
        if (!manyOperations)
        {
            for (int i = 0; i < stepRatio; i++)
                meter.MeterProgress();
            System.Windows.Forms.Application.DoEvents();
        }
        else
        {
            // For example, 1800 operations give a ratio of 3, so ticks 3, 6 and 9 advance the
            // meter and reset the counter. DoEvents, which lets the filter see queued keys, runs
            // only on those ticks.
            if (++tickCounter == stepRatio)
            {
                meter.MeterProgress();
                tickCounter = 0;
                System.Windows.Forms.Application.DoEvents();
            }
        }
        if (CancelRequested)
        {
            // No clears the flag and the work continues. Yes stops the meter and leaves the flag
            // set, so this Tick returns false.
            if (System.Windows.Forms.MessageBox.Show("Przerwać operację?", _Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                CancelRequested = false;
            else
                meter.Stop();
        }
        return !CancelRequested;
    }
    public bool HandleEscapeKey(ref Message m)
    {
        // 0x0100 is WM_KEYDOWN. Every other message passes through unfiltered.
        if (m.Msg != 0x0100)
            return false;

        // WParam carries the virtual-key code. Masking with KeyCode drops modifier bits before
        // comparing with Escape.
        var escPressed = (((Keys)(int)m.WParam) & Keys.KeyCode) == Keys.Escape;
        if (m.Msg == 0x0100 && escPressed)
            CancelRequested = true;

        return true;
    }

    public static void CleanAll()
    {
        if (_Instances.Count == 0)
            return;
        // This stops only the meters; each manager's message filter stays registered until that
        // manager's own Dispose.
        for (int i = 0; i < _Instances.Count; i++)
        {
            if (_Instances[i] != null)
                _Instances[i].Dispose();
        }
            
        _Instances.Clear();
        
    }
    
}
