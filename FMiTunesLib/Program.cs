namespace FMiTunesLib
{
    using iTunesLib; // This is the DCOM interface 

    class Program
    { }
}
