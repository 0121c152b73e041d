/*
 * An interface that gives a screen an integer Code it can read and set.
 */
namespace HokmAndroid
{
    public interface IHokmActivity
    {
        int Code { get; set; }
    }
}
