/*
 * Assigns explicit codes one through three to three instrument kinds.
 */
namespace ValbeLia.PublicInterface
{
    public enum IxtadorInstruments
    {
        AudioStarPro = 0x01,
        TympStarPro = 0x02 ,
        Pello = 0x03 ,
        
    }
}
