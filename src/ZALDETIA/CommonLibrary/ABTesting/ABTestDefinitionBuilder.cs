/*
 * Mutable counterpart of ABTestDefinition. Its properties can be set directly or through chained
 * Set methods that return the builder. GetTestDefinition builds an immutable definition from the
 * current values and validates it, throwing ABTestDefinitionArgumentException with the collected
 * messages on failure. The copy constructor loads every field from an existing definition, so a
 * caller can change a few fields and build a new one. Values persist between builds until they are
 * overwritten.
 */
using System;
using ABTestLib;

namespace ZALDETIA.CommonLibrary.ABTesting
{
	public class ABTestDefinitionBuilder
	{
		#region Properties

		public string ActionCode { get; set; }
		public string Code { get; set; }
		public DateTime? EndDate { get; set; }
		public DateTime? LastSync { get; set; }
		public DateTime StartDate { get; set; }
		public ABTestStatus Status { get; set; }
		public string TestDefinition { get; set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Each call creates a new definition, so later setter calls do not affect definitions
		/// already returned.
		/// </summary>
		public ABTestDefinition GetTestDefinition()
		{
			ABTestDefinition newTest = new ABTestDefinition(Code, Status, ActionCode, StartDate, EndDate, TestDefinition, LastSync);
			String message;

			if (!newTest.ValidateDefinition(out message))
			{
				throw new ABTestDefinitionArgumentException(message);
			}
			return newTest;
		}

		#endregion

		#region Class builder methods

		public ABTestDefinitionBuilder()
		{ }

		public ABTestDefinitionBuilder(ABTestDefinition testDefinition)
		{
			Code = testDefinition.Code;
			Status = testDefinition.Status;
			ActionCode = testDefinition.ActionCode;
			StartDate = testDefinition.StartDate;
			EndDate = testDefinition.EndDate;
			TestDefinition = testDefinition.TestDefinition;
			LastSync = testDefinition.LastSync;
		}

		public ABTestDefinitionBuilder SetActionCode(string code)
		{
			this.ActionCode = code;
			return this;
		}
		public ABTestDefinitionBuilder SetCode(string code)
		{
			this.Code = code;
			return this;
		}
		public ABTestDefinitionBuilder SetEndDate(DateTime? endDate)
		{
			this.EndDate = endDate;
			return this;
		}

		public ABTestDefinitionBuilder SetLastSync(DateTime? syncDate)
		{
			this.LastSync = syncDate;
			return this;
		}

		public ABTestDefinitionBuilder SetStartDate(DateTime startDate)
		{
			this.StartDate = startDate;
			return this;
		}
		public ABTestDefinitionBuilder SetStatus(ABTestStatus status)
		{
			this.Status = status;
			return this;
		}
		public ABTestDefinitionBuilder SetTestDefinition(string definition)
		{
			this.TestDefinition = definition;
			return this;
		}

		#endregion
	}
}
