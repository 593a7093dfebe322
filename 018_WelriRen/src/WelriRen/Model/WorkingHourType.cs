/*
 * Working hour entry kinds in steps of ten from 0 to 70; the default 0 is WorkingHours.
 */
namespace WelriRen.Model
{
    public enum WorkingHourType
    {
        WorkingHours = 0,
        Overtime = 10,
        OfficialHoliday = 20,
        Vacation = 30,
        Balance = 40,        
        PunchIn = 50,        
        PauseStart = 60,        
        PauseEnd = 70,
    }
}
