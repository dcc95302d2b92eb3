/*
 * Fills a friend summary card from one FriendEntity. It loads the leader card's square thumbnail
 * and writes the formatted name, last login and introduction. It also switches the middle block
 * between two layouts. With the flag false, it shows player rank and friend count and hides the
 * stance sprite and label. With the flag true, it shows the individual total point under an event
 * point caption, uses an event friend-count template, and shows the stance tag only when a
 * play-style message exists.
 */
using UnityEngine;

namespace FriendPopup
{
    public class FriendPopupFriendInfoView : MonoBehaviour
    {
        [SerializeField]
        [Header( "Texture" )]
        UITexture leaderCardImage;

        [SerializeField]
        [Header( "Labels" )]
        UILabel nameLabel;
        [SerializeField]
        UILabel levelLabel;
        [SerializeField]
        UILabel friendNumLabel;
        [SerializeField]
        UILabel lastLoginLabel;
        [SerializeField]
        UILabel profileLabel;
        [SerializeField]
        UILabel levelInfoLabel;

        [SerializeField]
        [Header( "Sprite" )]
        UISprite BgStance;
        [Header( "Label" )]
        [SerializeField]
        UILabel LabelStance;

        DataHolder.FriendEntity friendData;

        internal void Init(DataHolder.FriendEntity data,bool eventFrienfFlag)
        {
            this.friendData = data;

            var imgLoader = SingletonBehaviour<ImageLoader>.Instance;
            imgLoader.LoadCardImage( ImageLoader.CardImageType.THUMB_SQUARE, leaderCardImage, data.card_id, null );

            var extText = SingletonBehaviour<ExternalTextController>.Instance;
            // The template gets last_name as {0} and first_name as {1}, so the external text
            // decides the order in which the two names appear.
            nameLabel.text = string.Format( extText.GetText( "friend_template_list_cell_name" ), data.last_name,data.first_name );
            //ランク制の場合
            if( !eventFrienfFlag )
            {
                BgStance.gameObject.SetActive( false );
                LabelStance.gameObject.SetActive( false );
                // No arguments are passed, so the text must hold no {n} placeholders;
                // string.Format would throw on one, and escaped braces come out unescaped.
                levelInfoLabel.text = string.Format(extText.GetText("friend_label_level"));
                levelInfoLabel.SetDirty();
                levelLabel.text = data.player_rank.ToString();
                friendNumLabel.text = string.Format( extText.GetText( "friend_template_list_cell_friend_num" ), data.mate_count );
            }
            else //扉開通済みの場合
            {
                // The play-style tag is turned on only when a message exists, and is turned off
                // otherwise.
                if( !string.IsNullOrEmpty(data.play_style_message) )
                {
                    BgStance.gameObject.SetActive( true );
                    LabelStance.gameObject.SetActive( true );
                    LabelStance.text = data.play_style_message;
                }
                else
                {
                    BgStance.gameObject.SetActive( false );
                    LabelStance.gameObject.SetActive( false );
                }
                //レイドのポイントを表すテキストと、合計戦力を掛け合わせたものを表示する
                    levelInfoLabel.text = string.Format(extText.GetText("eventraid_commonstatus_label_event_total_point_name"), extText.GetText("eventraid_commonstatus_label_event_point_name_simple"));
                    levelLabel.text = data.individual_total_point.ToString();
                    // The event friend-count template gets the same mate_count as the rank layout,
                    // but from a different text key.
                    friendNumLabel.text = string.Format( extText.GetText( "friend_template_list_cell_event_friend_num" ), data.mate_count );
            }

            // Formatting through "{0}" shows whatever ToString gives for last_login, and a null
            // value shows as an empty label.
            lastLoginLabel.text = string.Format( "{0}", data.last_login );

            this.profileLabel.text = data.introduction_str;
        }
    }

}
