/*
 * Builds the cash deposit rules view for one pay-terms record and exposes the two event
 * aggregators it can use. Initialize checks the arguments, constructs the view from the pay-terms
 * ID and connection string, and links the view back to this module. It then copies both
 * aggregators from the initialization info.
 */
namespace GalvaBex.CashDepositRules
{
    using System;

    using ZALDETIA.CustomUIFramework.Events;
    using ZALDETIA.CustomUIFramework.Modularity;
    using ZALDETIA.CustomUIFramework.Views;
    using ZALDETIA.ParadigmPlus.RequiredDataEdit.CustomUI;

    internal class CashDepositRulesModule : IModule, IDisposable
    {
        public IView View { get; set; }

        public IEventAggregator RegionEventAggregator { get; set; }

        public IEventAggregator GlobalEventAggregator { get; set; }

        public void Initialize(IModuleInitializationInfo moduleInitializationInfo)
        {
            // This is an explicit cast, so arguments of another type throw InvalidCastException.
            // Null arguments pass the cast and are rejected by the check below.
            var initializationArguments =
                (EditPayTermsCustomUIParameters)moduleInitializationInfo.ModuleInitializationArgs;
            if (initializationArguments == null)
            {
                throw new Exception("The custom price configurator tab module parameters cannot be null.");
            }

            // Only an exactly empty string is rejected here; a null or whitespace string reaches
            // the CashDepositRules constructor.
            if (initializationArguments.SqlServerConnectionString == string.Empty)
            {
                throw new Exception("The sql server connection string is not valid.");
            }

            var cashDepositRules = new CashDepositRules(
                initializationArguments.PayTermsID,
                initializationArguments.SqlServerConnectionString);

            this.View = cashDepositRules;
            cashDepositRules.Module = this;

            this.RegionEventAggregator = moduleInitializationInfo.RegionEventAggregator;
            this.GlobalEventAggregator = moduleInitializationInfo.GlobalEventAggregator;
        }

        public void Dispose()
        {
        }
    }
}
