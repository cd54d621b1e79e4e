/*
 * Groups one touch-time value with its code and its problem, component, service and touch-time
 * IDs. The empty constructor leaves Code null and every number at zero until each one is set.
 */
using System;
using System.Windows;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.IDataAccess;
using ZALDETIA.User;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace AlviLin
{
    public class TouchTimeInformation
    {
        public String Code { get; set; }
        public Int32 ProblemID { get; set; }
        public Int32 ComponentID { get; set; }
        public Int32 ServiceID { get; set; }
        public Int32 TouchTimeID { get; set; }
        public Int32 TouchTime { get; set; }

        public TouchTimeInformation() { }
    }
}
