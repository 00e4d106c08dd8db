// Stands in for MvvmCross 7.1's PhoneCall plugin interface; the platform implements it.
namespace MvvmCross.Plugin.PhoneCall
{
    public interface IMvxPhoneCallTask
    {
        void MakePhoneCall(string name, string number);
    }
}
