/*
 * Holds a job's Guid id, name and message sink controller, each a plain read-write property with
 * no validation.
 */
using System;
using DrariFen.EvriMex;


namespace Gartelix.Client.Facade
{
	public sealed class JobInfo
	{
		#region accessors

        public Guid Id
        {
            get
            {
                return mGuid;
            }
            set
            {
                mGuid = value ;
            }
        }
		public string Name
		{
			get
			{
				return mName;
			}
			set
			{
                mName = value ;
			}
		}

        public IMessageSinkController Controller
        {
			get
			{
                return mController ;
			}
			set
			{
                mController = value;
			}
		}
		#endregion accessors

		#region ctor
		/// <summary>
		/// Leaves Id as Guid.Empty and Name and Controller null until they are set.
		/// </summary>
		public JobInfo()
		{}
        /// <summary>
        /// Sets only id and name; Controller stays null.
        /// </summary>
        public JobInfo(Guid id, string name)
		{
			mGuid = id;
			mName = name;
		}
		#endregion

		#region data
		private Guid mGuid ;
		private string mName;
		private IMessageSinkController mController;
		#endregion
	}
}
