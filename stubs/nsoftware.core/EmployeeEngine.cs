// Stand-in for the absent engine of the employee component, under the readable name that component
// uses (nsoftware.core). The employee's values, earnings lines and custom fields are kept as given.
// Adding, reading, updating and deleting employees, and the web export, need QuickBooks, which cannot
// run here, so they fail the way opening the connection does; no request aggregate is built and no
// employee is ever read (RefId stays empty).
using System.Collections.Generic;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
  internal class EmployeeEngine : ibq42ep
  {
    private readonly List<Earning> earnings = new List<Earning>();

    internal EmployeeEngine(object owner, IEmployeeEvents events) { }

    internal string GetAccountNumber() { return ibq42k.a(Str("AccountNumber")); }
    internal void SetAccountNumber(string value) { Put("AccountNumber", ibq42k.a(value)); }
    internal string GetAddress() { return ibq42k.a(Str("Address")); }
    internal void SetAddress(string value) { Put("Address", ibq42k.a(value)); }
    internal string GetAltPhone() { return ibq42k.a(Str("AltPhone")); }
    internal void SetAltPhone(string value) { Put("AltPhone", ibq42k.a(value)); }
    internal string GetEmail() { return ibq42k.a(Str("Email")); }
    internal void SetEmail(string value) { Put("Email", ibq42k.a(value)); }
    internal string GetEmployeeName() { return ibq42k.a(Str("EmployeeName")); }
    internal void SetEmployeeName(string value) { Put("EmployeeName", ibq42k.a(value)); }
    internal int GetEmployeeType() { return Int("EmployeeType"); }
    internal void SetEmployeeType(int value) { Put("EmployeeType", value); }
    internal int GetGender() { return Int("Gender"); }
    internal void SetGender(int value) { Put("Gender", value); }
    internal string GetHiredDate() { return ibq42k.a(Str("HiredDate")); }
    internal void SetHiredDate(string value) { Put("HiredDate", ibq42k.a(value)); }
    internal bool GetIsActive() { return Bool("IsActive", true); }
    internal void SetIsActive(bool value) { Put("IsActive", value); }
    internal string GetNotes() { return ibq42k.a(Str("Notes")); }
    internal void SetNotes(string value) { Put("Notes", ibq42k.a(value)); }
    internal int GetPayPeriod() { return Int("PayPeriod"); }
    internal void SetPayPeriod(int value) { Put("PayPeriod", value); }
    internal string GetPayrollClassId() { return ibq42k.a(Str("PayrollClassId")); }
    internal void SetPayrollClassId(string value) { Put("PayrollClassId", ibq42k.a(value)); }
    internal string GetPayrollClassName() { return ibq42k.a(Str("PayrollClassName")); }
    internal void SetPayrollClassName(string value) { Put("PayrollClassName", ibq42k.a(value)); }
    internal string GetPhone() { return ibq42k.a(Str("Phone")); }
    internal void SetPhone(string value) { Put("Phone", ibq42k.a(value)); }
    internal string GetQBResponseAggregate() { return ibq42k.a(Str("QBResponseAggregate")); }
    internal void SetQBResponseAggregate(string value) { Put("QBResponseAggregate", ibq42k.a(value)); }
    internal string GetReleasedDate() { return ibq42k.a(Str("ReleasedDate")); }
    internal void SetReleasedDate(string value) { Put("ReleasedDate", ibq42k.a(value)); }
    internal string GetSickAccrualStartDate() { return ibq42k.a(Str("SickAccrualStartDate")); }
    internal void SetSickAccrualStartDate(string value) { Put("SickAccrualStartDate", ibq42k.a(value)); }
    internal string GetSickMaximumTime() { return ibq42k.a(Str("SickMaximumTime")); }
    internal void SetSickMaximumTime(string value) { Put("SickMaximumTime", ibq42k.a(value)); }
    internal int GetSickTimeAccrualPeriod() { return Int("SickTimeAccrualPeriod"); }
    internal void SetSickTimeAccrualPeriod(int value) { Put("SickTimeAccrualPeriod", value); }
    internal string GetSickTimeAccrued() { return ibq42k.a(Str("SickTimeAccrued")); }
    internal void SetSickTimeAccrued(string value) { Put("SickTimeAccrued", ibq42k.a(value)); }
    internal string GetSickTimeAvailable() { return ibq42k.a(Str("SickTimeAvailable")); }
    internal void SetSickTimeAvailable(string value) { Put("SickTimeAvailable", ibq42k.a(value)); }
    internal bool GetSickTimeResetsEachYear() { return Bool("SickTimeResetsEachYear", false); }
    internal void SetSickTimeResetsEachYear(bool value) { Put("SickTimeResetsEachYear", value); }
    internal string GetSickTimeUsed() { return ibq42k.a(Str("SickTimeUsed")); }
    internal void SetSickTimeUsed(string value) { Put("SickTimeUsed", ibq42k.a(value)); }
    internal string GetSSN() { return ibq42k.a(Str("SSN")); }
    internal void SetSSN(string value) { Put("SSN", ibq42k.a(value)); }
    internal int GetUseTimeDataToCreatePaychecks() { return Int("UseTimeDataToCreatePaychecks"); }
    internal void SetUseTimeDataToCreatePaychecks(int value) { Put("UseTimeDataToCreatePaychecks", value); }
    internal string GetVacationAccrualStartDate() { return ibq42k.a(Str("VacationAccrualStartDate")); }
    internal void SetVacationAccrualStartDate(string value) { Put("VacationAccrualStartDate", ibq42k.a(value)); }
    internal string GetVacationMaximumTime() { return ibq42k.a(Str("VacationMaximumTime")); }
    internal void SetVacationMaximumTime(string value) { Put("VacationMaximumTime", ibq42k.a(value)); }
    internal int GetVacationTimeAccrualPeriod() { return Int("VacationTimeAccrualPeriod"); }
    internal void SetVacationTimeAccrualPeriod(int value) { Put("VacationTimeAccrualPeriod", value); }
    internal string GetVacationTimeAccrued() { return ibq42k.a(Str("VacationTimeAccrued")); }
    internal void SetVacationTimeAccrued(string value) { Put("VacationTimeAccrued", ibq42k.a(value)); }
    internal string GetVacationTimeAvailable() { return ibq42k.a(Str("VacationTimeAvailable")); }
    internal void SetVacationTimeAvailable(string value) { Put("VacationTimeAvailable", ibq42k.a(value)); }
    internal bool GetVacationTimeResetsEachYear() { return Bool("VacationTimeResetsEachYear", false); }
    internal void SetVacationTimeResetsEachYear(bool value) { Put("VacationTimeResetsEachYear", value); }
    internal string GetVacationTimeUsed() { return ibq42k.a(Str("VacationTimeUsed")); }
    internal void SetVacationTimeUsed(string value) { Put("VacationTimeUsed", ibq42k.a(value)); }

    internal string GetQBConnectionString() { return ibq42k.a(bx()); }
    internal void SetQBConnectionString(string value) { au(ibq42k.a(value)); }
    internal string GetQBOpenCompanyFile() { return ibq42k.a(bw()); }
    internal int GetQBConnectionMode() { return b6(); }
    internal void SetQBConnectionMode(int value) { an(value); }
    internal string GetQBRequestId() { return ibq42k.a(bu()); }
    internal void SetQBRequestId(string value) { at(ibq42k.a(value)); }
    internal string GetQBXMLVersion() { return ibq42k.a(b0()); }
    internal void SetQBXMLVersion(string value) { ak(ibq42k.a(value)); }
    /// <summary>
    /// Both request aggregates are always empty here, unlike nsoftware InQB, where they hold the
    /// qbXML request the component would send.
    /// </summary>
    internal string GetQBAddRequestAggregate() { return ""; }
    internal string GetQBUpdateRequestAggregate() { return ""; }
    /// <summary>
    /// RefId is always empty here, unlike nsoftware InQB, which gives the QuickBooks ID of the
    /// employee last added or read.
    /// </summary>
    internal string GetRefId() { return ""; }

    // Earnings lines: the count sets how many there are; new lines start empty.
    internal int GetEarningsCount() { return earnings.Count; }
    internal void SetEarningsCount(int value)
    {
      if (value < 0) throw Error(IndexOutOfRange, "EarningsCount cannot be negative.");
      while (earnings.Count > value) earnings.RemoveAt(earnings.Count - 1);
      while (earnings.Count < value) earnings.Add(new Earning());
    }
    internal int GetEarningsRate(int index) { return Line(index).Rate; }
    internal void SetEarningsRate(int index, int value) { Line(index).Rate = value; }
    internal int GetEarningsRatePercent(int index) { return Line(index).RatePercent; }
    internal void SetEarningsRatePercent(int index, int value) { Line(index).RatePercent = value; }
    internal string GetEarningsWageId(int index) { return Line(index).WageId; }
    internal void SetEarningsWageId(int index, string value) { Line(index).WageId = value ?? ""; }
    internal string GetEarningsWageName(int index) { return Line(index).WageName; }
    internal void SetEarningsWageName(int index, string value) { Line(index).WageName = value ?? ""; }

    internal string GetCustomField(string fieldName) { return ibq42k.a(Str("CustomField." + fieldName)); }
    internal void SetCustomField(string fieldName, string fieldValue) { Put("CustomField." + fieldName, ibq42k.a(fieldValue)); }

    internal void OpenQBConnection() { b2(); }
    internal void CloseQBConnection() { b3(); }
    internal string CheckRequestStatus(string requestId) { return ibq42k.a(ar(ibq42k.a(requestId))); }
    /// <summary>
    /// Add, Delete, Get, GetByName and Update always throw here, while in nsoftware InQB each sends
    /// a request to QuickBooks.
    /// </summary>
    internal void Add() { throw NoHost(); }
    internal void Delete() { throw NoHost(); }
    internal void Get(string id) { throw NoHost(); }
    internal void GetByName(string fullName) { throw NoHost(); }
    internal void Update() { throw NoHost(); }
    internal void WebExport() { throw NoHost(); }
    internal void AXMImport(string xmlData) { throw Error(NotProvided, "AXM import is not provided by this stand-in engine."); }
    internal string AXMExport() { throw Error(NotProvided, "AXM export is not provided by this stand-in engine."); }

    // Reset: every value, earnings line and custom field goes back to its default.
    internal void Reset()
    {
      values.Clear();
      earnings.Clear();
    }

    private Earning Line(int index)
    {
      if (index < 0 || index >= earnings.Count) throw Error(IndexOutOfRange, "Index out of range: " + index + ".");
      return earnings[index];
    }

    private class Earning
    {
      internal int Rate;
      internal int RatePercent;
      internal string WageId = "";
      internal string WageName = "";
    }
  }
}
