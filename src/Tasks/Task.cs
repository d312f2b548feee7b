using System;
using System.Windows.Forms;
using System.Threading;

namespace Tasks
{
	/// <summary>
	/// Runs one unit of work and routes its start, completion, cancel and progress notifications to
	/// the owner control's UI thread, or to the calling thread when there is no owner.
	/// </summary>
	public class Task
	{		
		#region Events

		// Main event: occurs when task execution is started.
		public event TaskStartedEventHandler ExecutionStarted;

		// Main event: occurs when task execution is completed.
		public event TaskCompletedEventHandler ExecutionCompleted;

		// Main event: occurs when task execution is canceled.
		public event TaskCanceledEventHandler ExecutionCanceled;

		// Main event: occurs when progress has been reported.
		public event TaskProgressReportEventHandler ExecutionProgressReport;

		#endregion

		#region Members

		// Is task currently active, i. e. execution has been started.
		private bool m_IsActive;

		// Is task completed.
		private bool m_IsCompleted;

		// Control, in which executation thread task will be executed.
		private Control m_Owner;

		// Entry point of the task.
		private TaskStart m_Go;

		// Arguments of task execution.
		private TaskWorkArgs m_twa;

		// User defined attrribute.
		private object m_Tag;

		// Name of task.
		private string m_Name;

		// Error that occurs in task.
		private Exception m_Error;

		#endregion

		#region Properties

		// Gets or sets user defined attrribute.
		public object Tag
		{
			get
			{
				return m_Tag;
			}
			set
			{
				m_Tag = value;
			}
		}

		// Gets or sets name of task.
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

		// Gets result. This call is blocked until the end of task execution.
		public object Result
		{
			get
			{
				// Result only waits for completion once the task has been marked active, which
				// RunOnSharedPool does; calling Execute directly never sets it, so this getter
				// throws after such a run.
				if(m_IsActive == false)
				{
					// how we get this result if task is not active?
					throw new ApplicationException("A execução da chamada não foi iniciada!");
				}

				// The wait gives up after 5000 ms measured with TickCount; the subtraction stays
				// correct across the wrap of TickCount because the int difference still comes out
				// as the elapsed time.
				int t = Environment.TickCount;

				// wait for end of execution
				while (m_IsCompleted == false)
				{
					// check time
					if ( Environment.TickCount - t >= 5000 )
					{
						// throw exception
						throw new TimeoutException("O tempo de espera pelo término da execução da chamada expirou.");
					}

					// sleep between tests
					Thread.Sleep( 50 );
				}

				// return arguments of execution
				return m_twa.Result;
			}
		}

		// Gets execution error.
		public Exception Error
		{
			get
			{
				// return error of task
				return m_Error;
			}
		}

		// Gets execution log. This call is blocked until the end of task execution.
		public string Log
		{
			get
			{
				// Same activation rule as Result: Log is only readable after RunOnSharedPool has
				// marked the task active.
				if(m_IsActive == false)
				{
					// how we get this result if task is not active?
					throw new ApplicationException("A execução da chamada não foi iniciada!");
				}

				int t = Environment.TickCount;

				// wait for end of execution
				while (m_IsCompleted == false)
				{
					// check time
					if ( Environment.TickCount - t >= 5000 )
					{
						// throw exception
						throw new TimeoutException("O tempo de espera pelo término da execução da chamada expirou.");
					}

					// sleep between tests
					Thread.Sleep( 50 );
				}

				// return log of execution
				return m_twa.Log.ToString();
			}
		}

		#endregion
		
		#region Constructors & Destructor

		// Constructor.
		public Task( Control owner, TaskStart start, object args )
		{
			// init members
			m_Owner = owner;
			m_Go = start;
			// The work arguments hold the delegates that point back into this task, so any
			// progress or UI request from the work body goes through this instance.
			m_twa = new TaskWorkArgs( this, args, new TaskInternalProgressReportDelegate( this.InternalProgressReport ), new TaskInternalUIDelegate( this.InternalUI ) );
			m_Name = "";
			m_IsActive = m_IsCompleted = false;
			m_Error = null;
		}

		// Overloaded constructor.
		public Task( Control owner, TaskStart start, string name, object args)
		{
			// init members
			m_Owner = owner;
			m_Go = start;
			m_twa = new TaskWorkArgs( this, args, new TaskInternalProgressReportDelegate( this.InternalProgressReport ), new TaskInternalUIDelegate( this.InternalUI ) );
			m_Name = name;
			m_IsActive = m_IsCompleted = false;
			m_Error = null;
		}

		// Overloaded constructor.
		public Task( TaskStart start, object args )
		{
			// init members
			m_Owner = null;
			m_Go = start;
			m_twa = new TaskWorkArgs( this, args, new TaskInternalProgressReportDelegate( this.InternalProgressReport ), new TaskInternalUIDelegate( this.InternalUI ) );
			m_Name = "";
			m_IsActive = m_IsCompleted = false;
			m_Error = null;
		}

		// Overloaded constructor.
		public Task( TaskStart start, string name, object args)
		{
			// init members
			m_Owner = null;
			m_Go = start;
			m_twa = new TaskWorkArgs( this, args, new TaskInternalProgressReportDelegate( this.InternalProgressReport ), new TaskInternalUIDelegate( this.InternalUI ) );
			m_Name = name;
			m_IsActive = m_IsCompleted = false;
			m_Error = null;
		}

		#endregion

		#region Methods

		// Runs in Shared Pool.
		public void RunOnSharedPool()
		{
			// A task that has completed or been cancelled is not queued again.
			if(m_IsCompleted == true)
			{
				return; //nothing to do
			}
			m_IsActive = true;
			TaskPool.SharedInstance.AddTask( this );
		}

		// Execute task.
		public void Execute()
		{
			// A completed or cancelled task never runs twice; m_IsCompleted is never reset.
			if( m_IsCompleted == true )
			{
				return; //nothing to do
			}

			// notify event: task execution was started
			this.OnExecutionStarted();

			if( m_Go != null )
			{
				// Exceptions from the work body are captured here instead of propagating, so
				// completion is still flagged and the completed event still fires; callers must
				// inspect Error.
				m_Error = null;
				try
				{
					// call method
					m_Go( m_twa );
				}
				catch(Exception error)
				{
					// set error
					m_Error = error;
				}
			}

			// Completion is flagged before the event is raised so handlers reading Result or Log
			// do not have to wait.
			m_IsCompleted = true;

			// notify event: task execution was completed
			this.OnExecutionCompleted();
		}

		// Request execution cancel.
		public void RequestCancel()
		{
			// request that execution should be cancalled
			m_twa.CancelRequested = true;
		}

		// Raises event: occurs when task execution is started.
		private void OnExecutionStarted()
		{
			// check event
			if( ExecutionStarted != null )
			{
				// check owner
				if( m_Owner != null )
				{
					// check for activation
					if(m_Owner.Created == true)
					{
						// BeginInvoke is asynchronous, so the work thread does not wait for
						// handlers; failures such as a handle being destroyed mid-call are
						// swallowed.
						try
						{
							// raise event in owner context
							m_Owner.BeginInvoke( ExecutionStarted, new object[] { this } );
						}
						catch
						{
							// ignore exception
						}
					}
				}
				else
				{
					// raise event in current thread
					ExecutionStarted( this );
				}
			}
		}

		// Raises event: occurs when task execution is completed.
		private void OnExecutionCompleted()
		{
			// check event
			if( ExecutionCompleted != null )
			{
				// check owner
				if( m_Owner != null )
				{
					// check for activation
					if(m_Owner.Created == true)
					{
						try
						{
							// raise event in owner context
							m_Owner.BeginInvoke( ExecutionCompleted, new object[] { this } );
						}
						catch
						{
							// ignore exception
						}
					}
				}
				else
				{
					// raise event in current thread
					ExecutionCompleted( this );
				}
			}
		}

		// Raises event: occurs when task execution is cancelled.
		private void OnExecutionCanceled()
		{
			// check event
			if( ExecutionCanceled != null )
			{
				// check owner
				if( m_Owner != null )
				{
					// check for activation
					if(m_Owner.Created == true)
					{
						try
						{
							// raise event in owner context
							m_Owner.BeginInvoke( ExecutionCanceled, new object[] { this } );
						}
						catch
						{
							// ignore exception
						}
					}
				}
				else
				{
					// raise event in current thread
					ExecutionCanceled( this );
				}
			}
		}

		// Internal reporting delegate method.
		private void InternalProgressReport( float prog, string msg, TaskProgressState state )
		{
			// sanitize
			if ( prog < 0.0 ) 
			{
				// Progress is clamped to the 0..1 range, so a report of 1.5 is delivered as 1.0
				// and -0.2 as 0.0.
				prog = 0.0f;
			} 
			else if ( prog > 1.0 ) 
			{
				prog = 1.0f;
			}

			// raise event: progress has been reported
			this.OnProgressReport( prog, msg, state );
		}

		// Raises event: occurs when progress is reported.
		private void OnProgressReport( float prog, string msg, TaskProgressState state )
		{
			// check event
			if( ExecutionProgressReport != null )
			{
				// check owner
				if( m_Owner != null )
				{
					// check for activation
					if(m_Owner.Created == true)
					{
						// The event is posted asynchronously, so the values passed are captured at
						// call time and later reports may still be queued when the task completes.
						try
						{
							// raise event in owner context
							m_Owner.BeginInvoke( ExecutionProgressReport, new object[] { this, prog, msg, state } );
						}
						catch
						{
							// ignore exception
						}
					}
				}
				else
				{
					// raise event in current thread
					ExecutionProgressReport( this, prog, msg, state );
				}
			}
		}

		// Internal UI update method.
		private void InternalUI(Delegate entryPoint)
		{
			// check owner
			if( m_Owner == null )
			{
				// Without an owner the UI request is dropped silently rather than run on the
				// worker thread.
				return;
			}

			// send request to owner to execute entry point in his thread
			m_Owner.Invoke(entryPoint);
		}

		// Nofitfy cancel.
		public void NotifyCancel()
		{
			// set finish exec
			m_IsCompleted = true;

			// raise event: task execution was cancelled
			this.OnExecutionCanceled();
		}

		#endregion

	}

	// Class that represents Work arguments of task.
	public class TaskWorkArgs
	{
		#region Members

		// Task.
		private Task m_Task;

		// User arguments.
		private object m_Args;

		// Result.
		private object m_Result;

		// Progress method.
		private TaskInternalProgressReportDelegate m_Prog;

		// UI update method.
		private TaskInternalUIDelegate m_UI;

		// Cancel request.
		private bool m_CancelRequested;

		// Progress reporting.
		private float m_Progress;
		/// <summary>
		/// Cached so the single-value overloads keep reporting the last message or progress
		/// alongside the new value.
		/// </summary>
		private string m_Msg;
		private TaskProgressState m_ProgressState;

		// Log
		private System.Text.StringBuilder m_Log = new System.Text.StringBuilder();
		

		#endregion

		#region Properties

		// Gets task instance.
		public Task Task
		{
			get
			{
				return m_Task;
			}
		}

		// Gets user arguments.
		public object Args
		{
			get
			{
				return m_Args;
			}
		}

		// Gets or sets result.
		public object Result
		{
			get
			{
				return m_Result;
			}
			set
			{
				m_Result = value;
			}
		}

		// Make Log
		public System.Text.StringBuilder Log
		{
			get
			{
				return m_Log;
			}
		}


		// Gets update method.
		public TaskInternalUIDelegate UserInterfaceUpdate
		{
			get
			{
				return m_UI;
			}
		}

		// Gets or sets cancel request state.
		public bool CancelRequested
		{
			get
			{
				return m_CancelRequested;
			}
			set
			{
				m_CancelRequested = value;
			}
		}

		#endregion

		#region Constructor

		// Constructor.
		public TaskWorkArgs(Task task, object args, TaskInternalProgressReportDelegate prog, TaskInternalUIDelegate ui)
		{
			// init members
			m_Task = task;
			m_Args = args;
			m_Prog = prog;
			m_UI = ui;
			m_ProgressState = TaskProgressState.Normal;
			m_Result = null;
			m_CancelRequested = false;
		}

		#endregion

		#region Methods

		// Reports progress.
		public void ReportProgress(float progress, string msg)
		{
			// cache report data
			m_Msg = msg;
			// Progress is cached unclamped here; clamping happens only on the way to the event.
			m_Progress = progress;

			// call task
			m_Prog( m_Progress, m_Msg, m_ProgressState );
		}

		// Reports progress.
		public void ReportProgress(string msg)
		{
			// cache report data
			m_Msg = msg;

			// call task
			m_Prog( m_Progress, m_Msg, m_ProgressState );
		}

		// Reports progress.
		public void ReportProgress(float progress)
		{
			// cache report data
			m_Progress = progress;

			// call task
			m_Prog( m_Progress, m_Msg, m_ProgressState );
		}

		// Reports progress.
		public void ReportProgress(float progress, string msg, TaskProgressState state)
		{
			// cache report data
			m_Msg = msg;
			m_Progress = progress;
			m_ProgressState = state;

			// call task
			m_Prog( m_Progress, m_Msg, m_ProgressState );
		}

		// Reports progress.
		public void ReportProgress(string msg, TaskProgressState state)
		{
			// cache report data
			m_Msg = msg;
			m_ProgressState = state;

			// call task
			m_Prog( m_Progress, m_Msg, m_ProgressState );
		}


		#endregion

	}
}
