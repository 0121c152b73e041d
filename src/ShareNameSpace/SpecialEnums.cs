/*
 * Shared enums. Hokm numbers eight members from 1 to 8. Links numbers 24 link keys from 1, which
 * HokmLinks.GetLink takes, as the sign-up button does. Neither enum has a member with value 0, so
 * a default value names no member.
 */
namespace ShareNameSpace
{
    public enum Hokm
    {
        Del = 1, Khesht, Pik, Gishniz, KhalVasat, TakNares, Nares, Sares
    }

    public enum Links
    {        
        SignUp = 1,
        Help,
        ForgotPassword,
        BuyPincode,
        RenvaRelSite,
        EditProfile,
        Forum,
        FaceBook,
        FaceGame,
        ContactUs,
        Statistics,
        AdForm,
        RaidCall,
        ModeratorTools,
        AboutMe,        
        BazdidKhodkar,
        FreeVIP,
        ArialFonts,
        Ticket,
        Rules,
        RenvaRelSocialNetworks,
        SeasonLeague,
        CustomCommands,
        HelpToVIP,
    }
}
