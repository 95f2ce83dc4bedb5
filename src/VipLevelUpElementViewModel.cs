/// <summary>
/// One bonus line of the VIP level-up panel: the bonus's name and its value at the new level.
/// </summary>
public class VipLevelUpElementViewModel : BaseViewModel
{
    public VipLevelUpElementViewModel(string name, string value)
    {
        Name = name;
        Value = value;
    }

    private string _name;
    public string Name
    {
        get { return _name; }
        set { _name = value; RaisePropertyChanged(() => Name); }
    }

    private string _value;
    public string Value
    {
        get { return _value; }
        set { _value = value; RaisePropertyChanged(() => Value); }
    }
}
