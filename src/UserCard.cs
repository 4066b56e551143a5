using System.Collections.Generic;

/// <summary>
/// One card as the card screens show it: an owned card (L_CARD), a friend's leader (L_FRIEND with
/// its M_CARD), a card book entry (L_BOOK) or a battle deck slot (L_TEMP_DECK). Values a source
/// lacks stay -1 or empty, as in the tables.
/// </summary>
public class UserCard
{
	public int Id { get; private set; }					// L_CARD.ID, the owned instance; -1 for the other sources
	public int CardId { get; private set; }
	public int BookId { get; private set; }
	public string Name { get; private set; }
	public CharacterType Type { get; private set; }
	public MC_CardList.CardCategory Category { get; private set; }
	public MC_CardList.CardRarity Rarity { get; private set; }
	public MC_Def.CardOwnType OwnType { get; private set; }
	public int Level { get; private set; }
	public int MaxLevel { get; private set; }
	public int Exp { get; private set; }
	public int LevelBeginExp { get; private set; }
	public int LevelEndExp { get; private set; }
	public int Hp { get; private set; }
	public int Attack { get; private set; }
	public int Defense { get; private set; }
	public int Cost { get; private set; }
	public int SellPrice { get; private set; }
	public int SkillLevel { get; private set; }
	public string SkillName { get; private set; }
	public string SkillExplain { get; private set; }
	public string Illustrator { get; private set; }
	public string AssetName { get; private set; }
	public string AssetPath { get; private set; }
	public int LimitBreakCount { get; private set; }
	public int MaxLimitBreakCount { get; private set; }
	public int LimitBreak { get { return MaxLimitBreakCount; } }
	public int MixExp { get; private set; }				// experience this card gives as a material
	public int MixGold { get; private set; }			// gold per material when this card is the base
	public bool Favorite { get; set; }
	public bool IsNew { get; private set; }

	/// <summary>
	/// Bit (1 &lt;&lt; deck id) for every deck holding this card; -1 while it is in no deck.
	/// </summary>
	public int DeckIdBit { get; private set; }
	private Dictionary<int, int> dicDeckOrder = new Dictionary<int, int>();

	private UserCard()
	{
		Id = CardId = BookId = Level = MaxLevel = Exp = LevelBeginExp = LevelEndExp = -1;
		Hp = Attack = Defense = Cost = SellPrice = SkillLevel = -1;
		LimitBreakCount = MaxLimitBreakCount = MixExp = MixGold = DeckIdBit = -1;
		Name = SkillName = SkillExplain = Illustrator = AssetName = AssetPath = string.Empty;
		OwnType = MC_Def.CardOwnType.Owned;
	}

	public UserCard(L_CARD card) : this()
	{
		Id = card.ID;
		CardId = card.CARD_ID;
		BookId = card.BOOK_ID;
		Name = card.CARD_NAME;
		Type = (CharacterType)card.TYPE;
		Category = (MC_CardList.CardCategory)card.CARD_CATEGORY;
		Rarity = (MC_CardList.CardRarity)card.RARE;
		Level = card.LV;
		MaxLevel = card.LV_MAX;
		Exp = card.EXP;
		LevelBeginExp = card.LV_BEGIN_EXP;
		LevelEndExp = card.LV_END_EXP;
		Hp = card.HP;
		Attack = card.ATT;
		Defense = card.DEF;
		Cost = card.COST;
		SellPrice = card.SELL_PRICE;
		SkillLevel = card.SKILL_LV;
		SkillName = card.SKILL_NAME;
		SkillExplain = card.SKILL_EXPLAIN;
		Illustrator = card.ILLUSTRATOR;
		AssetName = card.ASSET_NAME;
		AssetPath = card.ASSET_PATH;
		LimitBreakCount = card.LIMIT_BREAK_COUNT;
		MaxLimitBreakCount = card.LIMIT_BREAK_MAX_CNT;
		MixExp = card.MIX_GET_EXP;
		MixGold = card.MIX_GET_GOLD;
		Favorite = (card.FAVORITE == 1);
		IsNew = (card.IS_NEW == 1);
	}

	/// <summary>
	/// A friend's leader card: the friend row holds its growth, the master row the rest.
	/// </summary>
	public UserCard(L_FRIEND friend, M_CARD master) : this()
	{
		CardId = master.CARD_ID;
		BookId = master.BOOK_ID;
		Name = master.CARD_NAME;
		Type = (CharacterType)master.TYPE;
		Category = (MC_CardList.CardCategory)master.CARD_CATEGORY;
		Rarity = (MC_CardList.CardRarity)master.RARE;
		Level = friend.CARD_LV;
		MaxLevel = master.LV_MAX;
		Exp = friend.CARD_EXP;
		Hp = friend.HP;
		Attack = friend.ATT;
		Defense = friend.DEF;
		Cost = master.COST;
		SellPrice = master.SELL_PRICE;
		SkillLevel = friend.SKILL_LV;
		SkillName = friend.SKILL_NAME;
		SkillExplain = friend.SKILL_EXPLAIN;
		Illustrator = master.ILLUSTRATOR;
		AssetName = master.ASSET_NAME;
		AssetPath = master.ASSET_PATH;
		LimitBreakCount = friend.LIMIT_BREAK_COUNT;
		MaxLimitBreakCount = master.LIMIT_BREAK_MAX_CNT;
	}

	/// <summary>
	/// A card book entry: OWN_TYPE 1 marks a card the player has owned.
	/// </summary>
	public UserCard(L_BOOK book) : this()
	{
		CardId = book.CARD_ID;
		BookId = book.BOOK_ID;
		Name = book.CARD_NAME;
		Type = (CharacterType)book.TYPE;
		Rarity = (MC_CardList.CardRarity)book.RARE;
		OwnType = (book.OWN_TYPE == 1) ? MC_Def.CardOwnType.Owned : MC_Def.CardOwnType.Unowned;
		Hp = book.HP_INIT;
		Attack = book.ATT_INIT;
		Defense = book.DEF_INIT;
		Cost = book.COST;
		SkillName = book.SKILL_NAME;
		SkillExplain = book.SKILL_EXPLAIN;
		Illustrator = book.ILLUSTRATOR;
		AssetName = book.ASSET_NAME;
		AssetPath = book.ASSET_PATH;
		IsNew = (book.IS_NEW == 1);
	}

	public UserCard(L_TEMP_DECK deck) : this()
	{
		CardId = deck.CARD_ID;
		Name = deck.CARD_NAME;
		Type = (CharacterType)deck.TYPE;
		Rarity = (MC_CardList.CardRarity)deck.RARE;
		Hp = deck.HP;
		Attack = deck.ATT;
		Defense = deck.DEF;
		SkillLevel = deck.SKILL_LV;
	}

	public void SetIsNew(bool isNew)
	{
		IsNew = isNew;
	}

	public void SetDeckIdBit(int deckId)
	{
		if (DeckIdBit == -1)
		{
			DeckIdBit = 0;
		}
		DeckIdBit |= 1 << deckId;
	}

	public bool IsExistDeck(int deckId)
	{
		return DeckIdBit != -1 && (DeckIdBit & (1 << deckId)) != 0;
	}

	public void SetDeckOrder(int deckId, int deckOrder)
	{
		dicDeckOrder[deckId] = deckOrder;
	}

	/// <summary>
	/// The slot of this card in the deck, or -1 when the deck does not hold it.
	/// </summary>
	public int GetDeckOrder(int deckId)
	{
		int deckOrder;
		return dicDeckOrder.TryGetValue(deckId, out deckOrder) ? deckOrder : -1;
	}
}
