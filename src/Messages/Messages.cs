/*
 * Defines four message types for the common message handler; each constructor fixes severity,
 * module name, module numbers, a message code and a dialog format, then adds any parameters in
 * order.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PhsExperimentAdapter.Messages
{
	public class IDS_APP_UNDEFINED_NO_ONLINECALIBRATION : torneTec.Common.MessageHandler.BaseMessage
	{
		public IDS_APP_UNDEFINED_NO_ONLINECALIBRATION(object param1, object param2): base(torneTec.Common.MessageHandler.Severity.Error)
		{
            this.ModuleName = "Platform Management";
            // All four classes share main module 6 and submodule 1831, so MessageCode alone tells
            // them apart within this group.
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1831; 
            this.MessageCode = 1;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.TitleMessageDetailDataTable;
            // Parameters are added in constructor order, param1 first.
            this.AddParameter(param1);
            this.AddParameter(param2);
		}
	}


	public class IDS_LICENSE_FAILED : torneTec.Common.MessageHandler.BaseMessage
	{
		public IDS_LICENSE_FAILED(string param1): base(torneTec.Common.MessageHandler.Severity.Error)
		{
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1831; 
            this.MessageCode = 2;
            // Unlike the first message, this one takes a single string parameter and uses the
            // stop-error dialog layout.
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.StopErrorTitleMessageDetail;
            this.AddParameter(param1);
		}
	}


	public class IDS_DSDAQ_NOT_POSSIBLE : torneTec.Common.MessageHandler.BaseMessage
	{
		public IDS_DSDAQ_NOT_POSSIBLE(string param1): base(torneTec.Common.MessageHandler.Severity.Error)
		{
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1831; 
            this.MessageCode = 3;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.StopErrorTitleMessageDetail;
            this.AddParameter(param1);
		}
	}


    /// <summary>
    /// The only warning here; it carries no parameters and shows a title only.
    /// </summary>
    public class WarningBusAssignmentNotSupported : torneTec.Common.MessageHandler.BaseMessage
    {
        public WarningBusAssignmentNotSupported() : base(torneTec.Common.MessageHandler.Severity.Warning)
        {
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1831;
            this.MessageCode = 4;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.TitleOnly;
        }
    }
}
