/*
 * Builds messenger messages that tell a character collection view which mode to enter. The private
 * constructor forces every instance through one of the four static factories. The move, assist and
 * advice factories also attach the character that mode acts on, while normal mode leaves Character
 * null.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using SellaZo.Services;

public class CharacterCollectionViewChangeModeMessage : MvxMessage
{
	public CharacterCollectionViewMode ChangeTo
	{
		get;
		private set;
	}

	/// <summary>
	/// Public field rather than a private-set property, so unlike ChangeTo it can still be
	/// reassigned after a factory returns the message.
	/// </summary>
	public OmgCharacter Character;

	private CharacterCollectionViewChangeModeMessage(object sender)
		: base(sender)
	{
	}

	public static CharacterCollectionViewChangeModeMessage ChangeToNormalMode(object sender)
	{
		return new CharacterCollectionViewChangeModeMessage(sender)
		{
			ChangeTo = CharacterCollectionViewMode.Normal
		};
	}

	public static CharacterCollectionViewChangeModeMessage ChangeToMoveMode(object sender, OmgCharacter moveCharacter)
	{
		return new CharacterCollectionViewChangeModeMessage(sender)
		{
			ChangeTo = CharacterCollectionViewMode.Move,
			Character = moveCharacter
		};
	}

	public static CharacterCollectionViewChangeModeMessage ChangeToAssistMode(object sender, OmgCharacter assistCharacter)
	{
		return new CharacterCollectionViewChangeModeMessage(sender)
		{
			ChangeTo = CharacterCollectionViewMode.Assist,
			Character = assistCharacter
		};
	}

	public static CharacterCollectionViewChangeModeMessage ChangeToAdviceMode(object sender, OmgCharacter adviceCharacter)
	{
		return new CharacterCollectionViewChangeModeMessage(sender)
		{
			ChangeTo = CharacterCollectionViewMode.Advice,
			Character = adviceCharacter
		};
	}
}
